/*
 * Loads a sprite from Resources at the path atlas/sprite.
 */
using UnityEngine;

public class SimpleAtlas
{
    public static Sprite Get(string atlas, string sprite)
    {
        return Resources.Load<Sprite>(atlas + "/" + sprite);
    }
}
