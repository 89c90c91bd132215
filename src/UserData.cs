/*
 * Saved player state: best and last scores per stage path for each mode, best challenge scores,
 * level starting at 1 with exp, a win count, and wrong-answer counts per word id.
 */
using System.Collections.Generic;


public class UserData : BaseUserData
{
	public Dictionary<string, int> writingScores = new Dictionary<string, int>();
	public Dictionary<string, int> meaningScores = new Dictionary<string, int>();
	public Dictionary<string, int> writingLastScores = new Dictionary<string, int>();
	public Dictionary<string, int> meaningLastScores = new Dictionary<string, int>();
	
	public int writingChallengeScore;
	public int meaningChallengeScore;

	public int level = 1;
	public int exp;
	public int win;
	public Dictionary<string, int> wrongWords = new Dictionary<string, int>();
}
