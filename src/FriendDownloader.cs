/*
 * Builds a list of friends with their per-stage progress scores, plus a map from each friend's
 * last stage to the friend with the highest score on that stage. GetFriendInfo fetches the friend
 * list, then queries each friend's progress and converts every result through two delegates that
 * must be assigned beforehand. The pending-query counter, the list and the map are shared by all
 * callbacks, and doneCallback runs when the counter returns to zero.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameSparks.Core;

public class FriendDownloader : MonoBehaviour {
    public delegate Dictionary<string, int> GetScoresFromGSDataDelegate(GSData data);
    public delegate void GetLastStageDelegate(Dictionary<string, int> scores,
                                              out string lastStagePath, out int lastStageScore);

    public GetScoresFromGSDataDelegate getScoresFromGSData;
    public GetLastStageDelegate getLastStage;

    public List<FriendData> friendData = new List<FriendData>();
    public Dictionary<string, FriendData> friendMap = new Dictionary<string, FriendData>();

    /// <summary>
    /// Set by the first Awake and kept across scene loads.
    /// </summary>
    public static FriendDownloader instance { get; protected set; }

    void Awake() {
        // The first instance survives scene changes and becomes the singleton; any later copy
        // destroys its own GameObject.
        if (instance == null) {
            DontDestroyOnLoad(gameObject);
            instance = this;
        }
        else {
            Destroy(gameObject);
        }
    }

    public void GetFriendInfo(System.Action doneCallback = null) {
        // If either delegate is missing, nothing is cleared or fetched and doneCallback is not
        // invoked.
        if (getScoresFromGSData == null || getLastStage == null) return;

        int friendCount = 0;
        friendData.Clear();
        friendMap.Clear();

        GameSparksWrapper.FriendList(friends => {
            foreach (var friend in friends) {
                // Friends with an empty Id are skipped and not counted, so they never hold back
                // doneCallback.
                if (string.IsNullOrEmpty(friend.Id)) continue;
                friendCount++;

                GameSparksWrapper.QueryProgress(
                    friend.Id,

                    (result, ok) => {
                        // The count drops whether or not the query succeeded, so a failed query
                        // still lets the count reach zero.
                        friendCount--;

                        if (ok && result != null) {
                            var scores = getScoresFromGSData(result);
                            var data = new FriendData(
                                friend.Id,
                                friend.ExternalIds.GetString("FB"),
                                friend.DisplayName,
                                scores
                            );

                            friendData.Add(data);

                            string lastStage; int lastScore;
                            getLastStage(scores, out lastStage, out lastScore);

                            // Adding the last stage's score guarantees the lookup at the else-if
                            // below finds that key in whichever friend is stored in the map.
                            if (!scores.ContainsKey(lastStage)) scores.Add(lastStage, lastScore);

                            // The highest score wins a stage and ties keep the earlier friend;
                            // e.g. A scores 300 on stage X and is stored, then B scores 500 on X
                            // and replaces A.
                            if (!friendMap.ContainsKey(lastStage)) {
                                friendMap.Add(lastStage, data);
                            }
                            else if (friendMap[lastStage].scores[lastStage] < lastScore) {
                                friendMap[lastStage] = data;
                            }
                        }

                        if (friendCount == 0 && doneCallback != null) doneCallback();
                    }
                );
            }
        });
    }
}
