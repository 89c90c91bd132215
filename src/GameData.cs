/*
 * Session state passed between the game, pause and result scenes; index starts at -1, so the first
 * Next selects word 0.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameData : ModeData {

	public GameMode gameMode;
	public List<KanjiData> words;
	public int index = -1;
    public int revived;
    public int wrong;
    public int timeBonus;

	public GameData(MapMode mapMode) {
		gameMode = GameMode.CHALLENGE;

		this.mapMode = mapMode;
	}

	public GameData(int level, int unit, MapMode mapMode) : base(level, unit, mapMode) {
		gameMode = GameMode.MAP;
	}
}
