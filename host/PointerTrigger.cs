// Scene content: the pointer-down and pointer-up triggers that a scene sets on a drawing area.
// The host's draw command calls them on the top-most active one.
using UnityEngine;
using UnityEngine.Events;

public class PointerTrigger : MonoBehaviour
{
    public UnityEvent onDown = new UnityEvent();
    public UnityEvent onUp = new UnityEvent();
}
