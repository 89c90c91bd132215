/*
 * Loads monster records once from JSON; Get scans linearly for the first record whose mode and
 * level both match, returning null if none does.
 */
using System;
using LitJson;
using UnityEngine;

public class Monsters
{
	private static MonsterData[] rawData;

	static Monsters()
	{
		rawData = JsonMapper.ToObject<MonsterData[]>(Resources.Load<TextAsset>("Data/Monster.json").text);
	}

	public static MonsterData Get(string mode, int level)
	{
		for (int i = 0; i < rawData.Length; ++i)
		{
			if (String.Compare(mode, rawData[i].mode) == 0 && level == rawData[i].level)
			{
				return rawData[i];
			}
		}
		return null;
	}
}
