/*
 * Reads an image file into a texture; LoadImage resizes the 2×2 placeholder.
 */
using System.IO;
using UnityEngine;

public class TextureUtils
{
    public static Texture2D GetTextureFromFile(string path)
    {
        Texture2D texture = new Texture2D(2, 2);
        texture.LoadImage(File.ReadAllBytes(path));
        return texture;
    }
}
