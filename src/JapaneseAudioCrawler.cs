/*
 * Coroutine that fetches one MP3 for a kana and kanji pair from a fixed URL template and saves the
 * raw response to a given path, logging the outcome.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

public class JapaneseAudioCrawler : MonoBehaviour
{
   

    public IEnumerator DownloadJapaneseAudio(string kana, string kanji, string outputPath)
    {
        // Both words go into the query string through string.Format with no escaping by this code.
        string url = "http://assets.languagepod101.com/dictionary/japanese/audiomp3.php?kana={0}&kanji={1}";
        using (var www = UnityWebRequestMultimedia.GetAudioClip(string.Format(url,kana,kanji), AudioType.MPEG))
        {
            yield return www.SendWebRequest();

            // A failed request or an error status writes no file.
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError("Download failed: " + outputPath + ". " + www.error);
                yield break;
            }

            System.IO.File.WriteAllBytes(outputPath, www.downloadHandler.data);
            Debug.Log("Saved: " + outputPath + ". " + www.downloadHandler.data.Length + " Bytes");
        }
    }


}
