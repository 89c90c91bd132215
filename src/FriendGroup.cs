/*
 * Fills a row of friend UI slots from FriendData values, swapping in avatars and names from
 * serialized placeholder arrays for placeholder entries. FriendData carries either a placeholder
 * index with a score, or account ids with a name and per-stage scores.
 */
using UnityEngine;
using UnityEngine.UI;

public class FriendGroup : MonoBehaviour {
    [SerializeField]
    private FriendSingle[] m_Friends;
    [SerializeField]
    private Sprite[] m_DummyAvatars;
    [SerializeField]
    private string[] m_DummyNames;

    /// <summary>
    /// FriendData is a struct, so the placeholder avatar and name change only this copy, which is
    /// then passed to the slot; the caller's value is untouched.
    /// </summary>
    public void Set(int index, FriendData data) {
        // dummyIndex must be a valid index into both m_DummyAvatars and m_DummyNames.
        if(data.dummyIndex > -1) {
            data.avatar = m_DummyAvatars[data.dummyIndex];
            data.name = m_DummyNames[data.dummyIndex];
        }
        m_Friends[index].Set(data);
    }

    /// <summary>
    /// The list needs at least as many entries as there are slots; extra entries are ignored.
    /// </summary>
    public void Set(System.Collections.Generic.List<FriendData> data) {
        for (int i = 0; i < m_Friends.Length; ++i) {
            Set(i, data[i]);
        }
    }
}
public struct FriendData {
    public int dummyIndex;
    public Sprite avatar;
    public string name;
    public int score;
    public int maxScore;
    public bool isYou;

    public string gsId;
    public string fbId;
    public System.Collections.Generic.Dictionary<string, int> scores;

    /// <summary>
    /// Placeholder entry: no ids, so the slot shows no downloaded avatar.
    /// </summary>
    public FriendData(int dummyIndex, int score, int maxScore, bool isYou) {
        this.dummyIndex = dummyIndex;
        this.avatar = null;
        this.name = string.Empty;
        this.score = score;
        this.maxScore = maxScore;
        this.isYou = isYou;

        this.gsId = string.Empty;
        this.fbId = string.Empty;
        this.scores = null;
    }

    public FriendData(string gsId, string fbId, string name,
                      System.Collections.Generic.Dictionary<string, int> scores) {
        // -1 marks a real friend, so FriendGroup.Set keeps this name.
        this.dummyIndex = -1;
        this.avatar = null;
        this.name = name;
        this.score = 0;
        this.maxScore = 0;
        this.isYou = false;
        this.gsId = gsId;
        this.fbId = fbId;
        this.scores = scores;
    }

    public FriendData(string gsId, string fbId, string name,
                      int score, int maxScore, bool isYou) {
        this.dummyIndex = -1;
        this.avatar = null;
        this.name = name;
        this.score = score;
        this.maxScore = maxScore;
        this.isYou = isYou;
        this.gsId = gsId;
        this.fbId = fbId;
        this.scores = null;
    }
}
