// Stand-in for the Unity engine's UnityWebRequest (GET only) and its download handler; the request
// really runs, as WWW does (see WebFetch).
using System.Text;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal WebFetch fetch;
        public byte[] data { get { return fetch.done ? fetch.data : null; } }
        public string text { get { return data == null ? null : Encoding.UTF8.GetString(data); } }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequest request;
        public override bool isDone { get { return request.isDone; } }
    }

    public class UnityWebRequest : System.IDisposable
    {
        string url;
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest { url = uri }; }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            downloadHandler.fetch = new WebFetch(url);
            return new UnityWebRequestAsyncOperation { request = this };
        }

        public bool isDone { get { return downloadHandler.fetch.done; } }
        public string error { get { return isDone ? downloadHandler.fetch.error : null; } }
        public void Dispose() { }
    }

    public static class UnityWebRequestMultimedia
    {
        /// <summary>
        /// The audio type is ignored and the handler keeps only bytes, unlike Unity, whose request
        /// gets a handler that decodes an AudioClip.
        /// </summary>
        public static UnityWebRequest GetAudioClip(string uri, AudioType audioType) { return UnityWebRequest.Get(uri); }
    }
}
