// Stand-in for the NativeShare plug-in: prints what the share sheet would be given.
using UnityEngine;

public class NativeShare : MonoBehaviour
{
    public void Share(string body, string filePath, string url, string subject)
    {
        Debug.Log("[Share] " + body + " " + filePath);
    }
}
