// Stand-in for the Unity engine's WWW, AssetBundle and Hash128. A request really runs (http(s) by
// System.Net.Http, file paths and file:// from disk) on a background task, so it fails without a
// network; the scripts see it end when they next read isDone on the main thread.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public struct Hash128 { }

    public class AssetBundle : Object { }

    internal class WebFetch
    {
        static HttpClient client = new HttpClient();
        Task task;
        public byte[] data;
        public string error;

        public WebFetch(string url)
        {
            task = Task.Run(async () =>
            {
                try
                {
                    if (!url.StartsWith("http://") && !url.StartsWith("https://"))
                    {
                        data = File.ReadAllBytes(url.StartsWith("file://") ? new Uri(url).LocalPath : url);
                        return;
                    }
                    using HttpResponseMessage r = await client.GetAsync(url);
                    data = await r.Content.ReadAsByteArrayAsync();
                    if (!r.IsSuccessStatusCode) error = (int)r.StatusCode + " " + r.ReasonPhrase;
                }
                catch (Exception e)
                {
                    error = (e.InnerException ?? e).Message;
                }
            });
        }

        // The frame that asks waits for the answer, so a run takes the same frames whatever the network's speed.
        public bool done { get { return task.Wait(30000); } }
    }

    public class WWW : CustomYieldInstruction
    {
        WebFetch fetch;

        public WWW(string url) { fetch = new WebFetch(url); }

        public static WWW LoadFromCacheOrDownload(string url, Hash128 hash) { return new WWW(url); }

        public override bool keepWaiting { get { return !isDone; } }
        public bool isDone { get { return fetch.done; } }
        public float progress { get { return isDone ? 1f : 0f; } }
        public string error { get { return isDone ? fetch.error : null; } }
        public AssetBundle assetBundle { get { return isDone && fetch.error == null ? new AssetBundle() : null; } }

        // A new texture each read, like Unity; data that is no image leaves it 2x2 and blank.
        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(2, 2);
                t.LoadImage(isDone && fetch.data != null ? fetch.data : new byte[0]);
                return t;
            }
        }

        public void Dispose() { }
    }
}
