/*
 * Applies stage progression to Kanjis data: a unit stays locked until the one before it earns a
 * star, and GetNextStage finds the stage that follows a win.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameLogicImpl {

	public static bool IsStageLock(int level, int unit, Dictionary<string, int> stageScores) {
		int firstUnitOfLevel = Kanjis.firstUnitDict[level];

		if (unit == firstUnitOfLevel) {
			return false;
		}

		int prevStageScore = GameLogic.GetScore(level, unit - 1, stageScores);
		int prevStageMaxScore = Kanjis.GetKanjiQuantity(unit - 1);
		// One star needs a third of the maximum: 5 of 15 gives 1 and unlocks the unit, while 4
		// gives 0.
		int prevStageStars = GameLogic.GetStars(prevStageScore, prevStageMaxScore);

		return GameLogic.IsStageLock(level, unit, firstUnitOfLevel, prevStageStars);
	}

	public static GameData GetNextStage(GameData curStage) {
		if (curStage.unit == Kanjis.GetMaxUnit()) {
			return null;
		}

		int maxUnit = Kanjis.GetMaxUnit(curStage.level);
		if (curStage.unit < maxUnit) {
            return new GameData(curStage.level, curStage.unit + 1, curStage.mapMode);
		}else {
            // Past a level's last unit, the next stage is one level lower, and unit numbering
            // continues.
            return new GameData(curStage.level - 1, curStage.unit + 1, curStage.mapMode);
        }
    }

}
