/*
 * Static helpers over the saved user held by the base class. They cover best-score updates, plus
 * totals and lookups keyed by level.unit path strings. They also track wrong-word counts, and
 * experience and level-up driven by Levels data. Methods that change user save locally, and wrong
 * words are also sent through GameSparksWrapper.
 */
using System.Collections.Generic;


public class UserLogic : BaseUserLogic<UserData>
{
	public static string lastStagePath = "5.1";
	
	static UserLogic()
	{
		DoNothing();
	}

	public static void Init() {
	}
	
	public static bool UpdateScore(int level, int unit, int score, ref Dictionary<string, int> stageScores) {
		var path = GameLogic.GetScorePath(level, unit);
		// A missing path counts as 0 and only a strictly higher score replaces it, so a score of 0
		// is never stored.
		var hasScore = stageScores.ContainsKey(path);
		var oldScore = hasScore ? stageScores[path] : 0;
		if(score > oldScore)
		{
			if (!hasScore) {
				stageScores.Add(path, 0);
			}
			stageScores[path] = score;
			return true;
		}
		return false;
	}
	
	public static bool UpdateChallengeScore(int score, ref int challengeScore)
	{
		if(score > challengeScore)
		{
			challengeScore = score;
			return true;
		}
		return false;
	}
	
	static char IntToChar(int i) {
		// Only 0 to 9 map to digit characters, for example 5 becomes '5'; a level of 10 or more
		// gives a non-digit character.
		return (char)(i + 48); // 48 is '0' ascii value
	}
	
	public static int GetTotalScores(Dictionary<string, int> stageScores) {
		int sum = 0;
		var zero = IntToChar(0);
		foreach(var kvp in stageScores) {
			// With keys "5.1" and "0.x", only "5.1" is summed; an empty key would throw on Key[0].
			if (kvp.Key[0] != zero) { // skip challenge score's key
				sum += kvp.Value;
			}
		}
		return sum;
	}
	
	public static int QueryScore(int level, int unit, Dictionary<string, int> stageScores) {
		var path = GameLogic.GetScorePath(level, unit);
		return stageScores.ContainsKey(path) ? stageScores[path] : 0;
	}
	
	public static int PlayerLastUnit(int level, Dictionary<string, int> stageScores) {
		var firstChar = IntToChar(level);
		var lastUnit = 1;
		foreach(var kvp in stageScores) {
			// Only keys starting with the level digit are parsed: with "5.1" and "5.3", level 5
			// returns 3, and with no match it returns 1.
			if (kvp.Key[0] == firstChar) {
				int le;
				int un;
				GameLogic.PathToLUS(kvp.Key, out le, out un);
				if (un > lastUnit) {
					lastUnit = un;
				}
			}
		}
		return lastUnit;
	}
	
	public static void AddWrongWord(string wordId) {
		if (!user.wrongWords.ContainsKey(wordId)) {
			user.wrongWords.Add(wordId, 0);
		}
		user.wrongWords[wordId] += 1;
		SaveLocal();
		
		GameSparksWrapper.SetInt(string.Format("{0}.{1}", "user.wrongWords", wordId), user.wrongWords[wordId]);
	}
	
	// return is level up or not
	public static bool AddExp() {
		var max = Levels.MaxLevel();
		// switch to next level
		var nextlevel = user.level < max ? user.level + 1 : max;
		var levelData = Levels.Get(nextlevel);
		var levelUpexp = levelData.exp;
		user.exp += 1; // exp/question
		
		if (user.exp >= levelUpexp) {
			if (user.level < max) {
				user.exp = 0; // ignore this remain, just pass its
				user.level += 1;
				SaveLocal();
				return true;
			}
			// in max level, make the exp full
			user.exp = levelUpexp;
		}
		SaveLocal();
		return false;
	}
	
	public static float ExpProgress() {
		var max = Levels.MaxLevel();
		var nextlevel = user.level < max ? user.level + 1 : max;
		var levelData = Levels.Get(nextlevel);
		var levelUpexp = levelData.exp;
		
		// Uses the same threshold as AddExp: exp 5 of 10 gives 0.5.
		return (float)user.exp / levelUpexp;
	}
	
	public static int GetMaxHp() {
		// Max hp is read from the current level's record, not the next one.
		return Levels.Get(user.level).hp;
	}
}
