/*
 * Loads level records once from JSON; Get takes a 1-based level, and any level above the count
 * returns the last record.
 */
using LitJson;
using UnityEngine;

public class Levels
{
	private static LevelData[] rawData;

	static Levels()
	{
		rawData = JsonMapper.ToObject<LevelData[]>(Resources.Load<TextAsset>("Data/Level.json").text);
	}
	
	public static LevelData Get(int level)
	{
		if (level > rawData.Length)
			return rawData[rawData.Length - 1];

		return rawData[level - 1];
	}

	public static int MaxLevel() {
		return rawData.Length;
	}
}
