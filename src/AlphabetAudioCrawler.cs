/*
 * Coroutine that fetches one MP3 for a romaji name from a fixed URL template and saves the raw
 * response to a given path, logging success or failure.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

public class AlphabetAudioCrawler : MonoBehaviour
{
   

    public IEnumerator DownloadJapaneseAudio(string romaji, string outputPath)
    {
        string url = "http://www.guidetojapanese.org/audio/{0}.mp3";
        using (var www = UnityWebRequestMultimedia.GetAudioClip(string.Format(url, romaji), AudioType.MPEG))
        {
            yield return www.SendWebRequest();

            // A failed request or an error status writes no file.
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError("Download failed: " + outputPath + ". " + www.error);
                yield break;
            }

            // WriteAllBytes replaces any file already at outputPath, and the bytes saved are the
            // undecoded MP3 body, not the AudioClip.
            System.IO.File.WriteAllBytes(outputPath, www.downloadHandler.data);
            Debug.Log("Saved: " + outputPath + ". " + www.downloadHandler.data.Length + " Bytes");
        }
    }


}
