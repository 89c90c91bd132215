/*
 * Static rules for stage progress and answers: star ratings, "level.unit" score keys, stage
 * locking, the furthest cleared stage, answer times and multiple-choice options. GetScorePath
 * builds the keys, and PathToLUS or GetLevelUnit split them back, so all three must keep the same
 * dot format.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameLogic {

	public static int GetStars(int score, int maxScore) {
		// Truncates to whole stars: 7 of 10 gives 2.1, so 2, and a full score gives 3.
		return (int)((float)score / maxScore * 3f);
	}

	public static void PathToLUS(string path, out int level, out int unit) {
		string[] scorePathSplitted = path.Split('.');
		level = int.Parse(scorePathSplitted[0]);
		unit = int.Parse(scorePathSplitted[1]);
	}

	public static string GetScorePath(int level, int unit) {
		return string.Format("{0}.{1}", level, unit);
	}

	public static void GetLevelUnit(string scorePath, out int level, out int unit) {
		string[] scorePathSplitted = scorePath.Split('.');
		level = int.Parse(scorePathSplitted[0]);
		unit = int.Parse(scorePathSplitted[1]);
	}

	public static int GetScore(int level, int unit, Dictionary<string, int> stageScores) {
		string scorePath = GetScorePath(level, unit);

		if (stageScores.ContainsKey(scorePath)) {
			return stageScores[scorePath];
		}else {
			return 0;
		}
	}

	public static bool IsStageLock(int level, int unit, int firstUnitOfLevel, int prevStageStars) {
		if (unit == firstUnitOfLevel || prevStageStars >= 1) {
			return false;
		}else {
			return true;
		}
	}

	/// <summary>
	/// Starts at 5.1 and takes each stage with a positive score whose level is no higher and whose
	/// unit is no lower than the current pick; if 5.1 and 5.2 are scored, the result is 5.2.
	/// </summary>
	public static void GetLastStage(Dictionary<string, int> scores, out string lastStagePath, out int lastStageScore) {
		int level = 0;
		int unit = 0;
		int maxLevel = 5;
		int maxUnit = 1;

		lastStagePath = "5.1";
		lastStageScore = 0;

		foreach (var keyValue in scores) {
			string stagePath = keyValue.Key;

			GetLevelUnit(stagePath, out level, out unit);

			if (level <= maxLevel && unit >= maxUnit && scores[stagePath] > 0) {
				maxLevel = level;
				maxUnit = unit;
				lastStagePath = GetScorePath(level, unit);
				lastStageScore = scores[stagePath];
			}
		}
	}

	/// <summary>
	/// Three plus one per stroke: 5 strokes give 8.
	/// </summary>
	public static int GetAnswerDurationByKanjiStrokeCount(int strokeCount) {
		return 3 + strokeCount;
	}
	
	public static int GetAnswerDurationOfMeaningMode() {
		return 6;
	}

	public static int GetMaxPlayerHP() {
		return 3;
	}

	/// <summary>
	/// Puts the correct meaning in a random slot of four and fills the others with random meanings
	/// from words, each different from the rest; words needs at least four distinct
	/// chineseVietnamese values, or the retry loop never exits.
	/// </summary>
	public static void GetFourAnswersOfMeaningMode(List<KanjiData> words, int index, out int correctIndex, out string[] answers) {
		correctIndex = UnityEngine.Random.Range(0, 4);

		answers = new string[4];
		answers[correctIndex] = words[index].chineseVietnamese;

		for (int i = 0; i < 4; i++) {
			if (i != correctIndex) {
				while (true) {
					int kanjiIndex = UnityEngine.Random.Range(0, words.Count);
					string kanjiVietnamese = words[kanjiIndex].chineseVietnamese;
					bool valid = true;

					for (int j = 0; j < 4; j++) {
						if (string.Compare(kanjiVietnamese, answers[j]) == 0) {
							valid = false;

							break;
						}
					}

					if (valid) {
						answers[i] = kanjiVietnamese;

						break;
					}
				}
			}
		}
	}
}
