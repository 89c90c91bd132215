/*
 * Reconciles the player's locally saved progress with the progress kept on the GameSparks backend,
 * and sends score updates as log events. Syncing merges the remote copy with the local one: a
 * local stage score that is missing remotely, or higher than the remote one, is uploaded, and the
 * merged table then replaces the local one. Overwriting simply replaces each local table with the
 * remote one. Both paths end by saving locally, but only when the query succeeds. Score tables use
 * "level.unit" string keys, which are flattened out of nested GSData and split back into numbers
 * when a score is uploaded.
 */
using System.Collections.Generic;
using GameSparks.Api.Responses;
using GameSparks.Core;
using GameSparks.Api.Requests;

public class GameSparksWrapperImpl : GameSparksWrapper
{
    public GameSparksWrapperImpl() { }

    protected override void OnSyncData()
    {
        QueryProgress((data, ok) => {
			if(ok) {
                if(data != null) {
                    SyncWritingScore(data);
                    SyncMeaningScore(data);
					SyncUserInfo(data);
					
					// Only this call passes false as its last flag, while the overwrite path
					// passes true.
					SyncIntDictData(ref BaseUserLogic<UserData>.user.wrongWords, "user.wrongWords", data, false);
                }

				// This runs even when the query succeeded but returned null data, so the unchanged
				// local state is still saved.
				BaseUserLogic<UserData>.SaveLocal();
            }
        });
    }

    protected override void OnOverwriteData()
    {
        QueryProgress((data, ok) => {
			if(ok) {
                if(data != null) {
                    OverwriteWritingScore(data);
                    OverwriteMeaningScore(data);
					OverwriteUserInfo(data);
					
					OverwriteIntDictData(ref BaseUserLogic<UserData>.user.wrongWords, "user.wrongWords", data, 0, true);
                }

				BaseUserLogic<UserData>.SaveLocal();
            }
        });
    }

    protected override void OnAuthenticationSuccess()
    {
        GetMetaCollection<FootballTrigger>("football_trigger", (result, ok) => {
            if(ok) {
                // Only the first entry of the collection sets football mode, and a failed query
                // leaves the mode as it was.
                GameController.footballMode = result[0].football_mode;
            }
        });
    }

    protected override void OnSubmitAllLeaderboards()
    {
        // Challenge boards take the stored challenge scores as they are, while the other two take
        // a total computed from the last-score tables.
        var data = new Dictionary<string, int>();

        data.Add("SCORE_WRITING_CHALLENGE", BaseUserLogic<UserData>.user.writingChallengeScore);
        data.Add("SCORE_MEANING_CHALLENGE", BaseUserLogic<UserData>.user.meaningChallengeScore);

        data.Add("SCORE_WRITING", UserLogic.GetTotalScores(BaseUserLogic<UserData>.user.writingLastScores));
        data.Add("SCORE_MEANING", UserLogic.GetTotalScores(BaseUserLogic<UserData>.user.meaningLastScores)); 

        // No callback is passed, so the result of the submit is not observed.
        SubmitLeaderboard(data, null);
    }

    protected override void OnLogEventAuthenticationAnalytics(string type)
    {
        
    }

	private static void SyncUserInfo(GSData data)
	{
		var challengeInfo 	= GetIntDictFromGSData(data, "score.challenge");
		var userInfo		= GetIntDictFromGSData(data, "user.info");
		
		SyncIntData(ref BaseUserLogic<UserData>.user.writingChallengeScore, "score.challenge.writing", challengeInfo, 0, true);
		SyncIntData(ref BaseUserLogic<UserData>.user.meaningChallengeScore, "score.challenge.meaning", challengeInfo, 0, true);
		
		SyncIntData(ref BaseUserLogic<UserData>.user.level, "user.info.level", userInfo, 0, true);
		SyncIntData(ref BaseUserLogic<UserData>.user.exp, "user.info.exp", userInfo, 0, true);
	}
	
    private static void SyncWritingScore(GSData data)
    {
        SyncScore(data, "score", "writing", ref BaseUserLogic<UserData>.user.writingScores);
        SyncScore(data, "last_score", "writing", ref BaseUserLogic<UserData>.user.writingLastScores);
    }

    private static void SyncMeaningScore(GSData data)
    {
        SyncScore(data, "score", "meaning", ref BaseUserLogic<UserData>.user.meaningScores);
        SyncScore(data, "last_score", "meaning", ref BaseUserLogic<UserData>.user.meaningLastScores);
    }

    /// <summary>
    /// Example: local {"1.1":50,"1.2":30} and remote {"1.1":70} give {"1.1":70,"1.2":30}, and only
    /// "1.2" is uploaded. Entries that exist only remotely are kept, and equal values are not
    /// re-sent.
    /// </summary>
    private static void SyncScore(GSData data, string type, string mode, ref Dictionary<string, int> stageScores)
    {
        var remoteScores = GetScoresFromGSData(data, type, mode);
        var localScores = stageScores;

        // Compare with local data
        foreach(var kv in localScores)
        {
            // Adding to remoteScores inside this loop is allowed because the loop walks the
            // separate local dictionary.
            if(!remoteScores.ContainsKey(kv.Key))
            {
                // If local data is not existed in remote, sync to remote
                remoteScores.Add(kv.Key, kv.Value);
                UploadScore(type, mode, kv.Key, kv.Value);
            }
            else if(remoteScores[kv.Key] < kv.Value)
            {
                // Update from local to remote
                remoteScores[kv.Key] = kv.Value;
                UploadScore(type, mode, kv.Key, kv.Value);
            } 
        } 

        // Through the ref parameter, the user's field now points at the merged dictionary built
        // from the remote data.
        stageScores = remoteScores;   
    }

    // A stage of the last-score table goes up as a last score, one of the score table as a best score.
    private static void UploadScore(string type, string mode, string path, int score)
    {
        // The key must have the "level.unit" form, because both halves are parsed as integers.
        var levelUnit = path.Split('.');
        UpdateScore(type == "last_score" ? "UPDATE_LAST_SCORE" : "UPDATE_SCORE", mode, int.Parse(levelUnit[0]), int.Parse(levelUnit[1]), score);
    }

    private static void OverwriteWritingScore(GSData data)
    {
        OverwriteScore(data, "score", "writing", ref BaseUserLogic<UserData>.user.writingScores);
        OverwriteScore(data, "last_score", "writing", ref BaseUserLogic<UserData>.user.writingLastScores);
    }

    private static void OverwriteMeaningScore(GSData data)
    {
        OverwriteScore(data, "score", "meaning", ref BaseUserLogic<UserData>.user.meaningScores);
        OverwriteScore(data, "last_score", "meaning", ref BaseUserLogic<UserData>.user.meaningLastScores);
    }

    private static void OverwriteScore(GSData data, string type, string mode, ref Dictionary<string, int> stageScores)
    {
        // Local entries are discarded entirely, including stages that the remote data lacks.
        stageScores = GetScoresFromGSData(data, type, mode);
    }

    private static void OverwriteUserInfo(GSData data)
    {
        var challengeInfo   = GetIntDictFromGSData(data, "score.challenge");
        var userInfo        = GetIntDictFromGSData(data, "user.info");

        OverwriteIntData(ref BaseUserLogic<UserData>.user.writingChallengeScore, "score.challenge.writing", challengeInfo);
        OverwriteIntData(ref BaseUserLogic<UserData>.user.meaningChallengeScore, "score.challenge.meaning", challengeInfo);

        OverwriteIntData(ref BaseUserLogic<UserData>.user.level, "user.info.level", userInfo);
        OverwriteIntData(ref BaseUserLogic<UserData>.user.exp, "user.info.exp", userInfo);
    }    

    /// <summary>
    /// Reads only the last-score table, not the best-score table.
    /// </summary>
    public static Dictionary<string, int> GetWritingScoresFromGSData(GSData data)
    {
        return GetScoresFromGSData(data, "last_score", "writing");
    }

    public static Dictionary<string, int> GetMeaningScoresFromGSData(GSData data)
    {
        return GetScoresFromGSData(data, "last_score", "meaning");
    }

    /// <summary>
    /// Flattens "type.mode.level.unit" into keys "level.unit", e.g. level 3, unit 2 with value 80
    /// gives "3.2" -&gt; 80. A missing type or mode yields an empty table, never null.
    /// </summary>
    public static Dictionary<string, int> GetScoresFromGSData(GSData data, string type, string mode)
    {
        Dictionary<string, int> scores = new Dictionary<string, int>();

        if(data.ContainsKey(type))
        {
            var typeData = data.GetGSData(type);
            if(typeData.ContainsKey(mode))
            {
                var modeData = typeData.GetGSData(mode);

                var levels = modeData.BaseData;
                foreach(var level in levels)
                {
                    // Each level entry is cast to GSData; a level that is not a nested object throws
                    // here.
                    var units = ((GSData)level.Value).BaseData;
                    foreach(var unit in units)
                    {
                        // A value whose text is not a whole number makes int.Parse throw.
                        scores.Add(string.Format("{0}.{1}", level.Key, unit.Key), int.Parse(unit.Value.ToString()));
                    }
                } 
            }
        }

        return scores;
    }

	/// <summary>
	/// Public entry point that sends the event under the best-score key.
	/// </summary>
	public static void UpdateScore(string type, int level, int unit, int score, System.Action<bool, bool> callback = null)
	{
		UpdateScore("UPDATE_SCORE", type, level, unit, score, callback);
	}
	
	/// <summary>
	/// Same as UpdateScore, but the event goes under the last-score key.
	/// </summary>
	public static void UpdateLastScore(string type, int level, int unit, int score, System.Action<bool, bool> callback = null)
	{
		UpdateScore("UPDATE_LAST_SCORE", type, level, unit, score, callback);
	}
	
    /// <summary>
    /// The callback receives the server script's boolean "data" value and then true, or false and
    /// false if the response has errors.
    /// </summary>
    private static void UpdateScore(string key, string type, int level, int unit, int score, System.Action<bool, bool> callback = null)
    {
		new LogEventRequest()
		.SetEventKey(key)
        .SetEventAttribute("TYPE", type)
		.SetEventAttribute("LEVEL", level)
		.SetEventAttribute("UNIT", unit)
		.SetEventAttribute("SCORE", score)
		.Send((response) => {
            
            // If there is no platformBase, no callback or no response, the callback is never
            // invoked.
            if(platformBase != null && callback != null && response != null)
            {
                // The callback is run through platformBase.ExecuteOnMainThread rather than
                // directly inside the Send handler.
                platformBase.ExecuteOnMainThread(() => {
                    if (response.HasErrors) 
                    { 
                        callback(false, false); 
                    }
                    else
                    {
                        callback(response.ScriptData.GetBoolean("data").Value, true);
                    }
                });
            }
        });
    }

    /// <summary>
    /// The path is sent unsplit as a single attribute, unlike the stage score events, which send
    /// the level and unit separately.
    /// </summary>
    public static void UpdateScoreChallenge(string path, int score, System.Action<bool, bool> callback = null)
    {
        new LogEventRequest()
        .SetEventKey("UPDATE_SCORE_CHALLENGE")
        .SetEventAttribute("PATH", path)
        .SetEventAttribute("SCORE", score)
        .Send((response) => {
            
            if(platformBase != null && callback != null && response != null)
            {
                platformBase.ExecuteOnMainThread(() => {
                    if (response.HasErrors) 
                    { 
                        callback(false, false); 
                    }
                    else
                    {
                        callback(response.ScriptData.GetBoolean("data").Value, true);
                    }
                });
            }
        });
    }

    /// <summary>
    /// Splits a "level.unit" key, e.g. "3.2" gives level 3 and unit 2. A path without a dot throws
    /// on the index.
    /// </summary>
    public static void UpdateScore(string type, string path, int score, System.Action<bool, bool> callback = null)
    {
        var levelUnit = path.Split('.');
        // The result goes to the best-score UpdateScore overload with the parsed level and unit.
        UpdateScore(type, int.Parse(levelUnit[0]), int.Parse(levelUnit[1]), score, callback);
    }
	
    /// <summary>
    /// Entry type of the "football_trigger" meta collection, and only its football_mode field is
    /// read.
    /// </summary>
    public class FootballTrigger
    {
        public bool football_mode;
    }
}
