using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

public class AlphabetAudioCrawler : MonoBehaviour
{
   

    public IEnumerator DownloadJapaneseAudio(string romaji, string outputPath)
    {
        string url = "http://www.guidetojapanese.org/audio/{0}.mp3";
        // The romaji fills the {0} slot in the URL, and the response is requested as MPEG audio.
        var www = UnityWebRequestMultimedia.GetAudioClip(string.Format(url, romaji), AudioType.MPEG);

        yield return www.SendWebRequest();

      

        // The raw response bytes are written as they are, not a decoded clip.
        System.IO.File.WriteAllBytes(outputPath, www.downloadHandler.data);
        Debug.Log("Saved: " + outputPath + ". " + www.downloadHandler.data.Length + " Bytes");
    }


}
