/*
 * Loads a Facebook user's profile picture as a Sprite. It uses a day-stamped JPEG in a cache
 * folder under persistentDataPath when one exists, and otherwise requests the image through FB.API
 * and saves it. PlayerPrefs remembers the last file written for each user id and height, so the
 * older file is deleted when a new one is saved. On an error or a missing texture the callback is
 * not called.
 */
using System;
using System.IO;
using UnityEngine;
using Facebook.Unity;

public class FacebookWrapper
{
    public static void SetFbAvatar (string fbId, Action<Sprite> callback, int height = 50)
    {
        // For example, fbId "123" and height 50 give "123_50x50_" plus the current day in yyyyMMdd
        // form. A new day therefore misses the cache.
        var fileName = string.Format ("{0}_{1}x{1}_{2}.jpg", fbId, height, DateTime.Now.ToString ("yyyyMMdd"));
        var filePath = GetCachePath (fileName);
        if (File.Exists (filePath)) {
            Texture2D texture = TextureUtils.GetTextureFromFile (filePath);
            if (callback != null) {
                callback (Sprite.Create (texture, new Rect (0f, 0f, texture.width, texture.height), new Vector2 (0, 0)));
            }
            return;
        }

        // For example, "/123/picture?height=50".
        string imageEndpoint = "/" + fbId + string.Format ("/picture?height={0}", height);
        FB.API (imageEndpoint, HttpMethod.GET, delegate (IGraphResult graphResult) {
            if (string.IsNullOrEmpty (graphResult.Error) && graphResult.Texture != null) {
                var prefsKey = string.Format ("{0}_{1}x{1}", fbId, height);
                var oldFilePath = PlayerPrefs.GetString (prefsKey, string.Empty);
                // The key leaves out the day, so it always points at the most recent file for this
                // user and size.
                if (!string.IsNullOrEmpty (oldFilePath) && File.Exists (oldFilePath)) {
                    File.Delete (oldFilePath);
                }

                File.WriteAllBytes (filePath, graphResult.Texture.EncodeToJPG ());
                PlayerPrefs.SetString (prefsKey, filePath);
                PlayerPrefs.Save ();

                if (callback != null) {
                    callback (Sprite.Create (graphResult.Texture, new Rect (0f, 0f, graphResult.Texture.width, graphResult.Texture.height), new Vector2 (0.5f, 0.5f)));
                }
            }
        });
    }

    public static string GetCachePath (string fileName)
    {
        // Creates the folder if needed, so callers can write directly to the returned path.
        string cacheFolder = Application.persistentDataPath + "/cache";
        string path = cacheFolder + "/" + fileName;

        if (!Directory.Exists (cacheFolder)) {
            Directory.CreateDirectory (cacheFolder);
        }

        return path;
    }
}
