/*
 * Loads every kanji and its examples from JSON resources once, in the static constructor. The
 * records are indexed by level then unit, by unit alone, and by the first unit met for each level.
 * Lookups then read these shared static collections.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class Kanjis
{
	public static Dictionary<int ,Dictionary<int ,List<KanjiData>>> levelDict = new Dictionary<int, Dictionary<int, List<KanjiData>>>();
	public static Dictionary<int, List<KanjiData>> unitDict = new Dictionary<int, List<KanjiData>>();
	public static Dictionary<int, int> firstUnitDict = new Dictionary<int, int>();
	public static KanjiData[] rawData;
	
	static Kanjis()
	{
		rawData = JsonMapper.ToObject<KanjiData[]>(Resources.Load<TextAsset>("Data/Kanjis.json").text);
		KanjiExampleData[] examples = JsonMapper.ToObject<KanjiExampleData[]>(Resources.Load<TextAsset>("Data/KanjiExamples.json").text);
		for (int i = 0; i < examples.Length; ++i) {
			// An example's index is 1-based into rawData: index 1 attaches to rawData[0].
			rawData[examples[i].index - 1].examples.Add(examples[i]);
		}
		
		for (int i = 0; i < rawData.Length; ++i) {
			int level = rawData[i].level;
			int unit = rawData[i].unit;
			
			// firstUnitDict keeps the unit of the first record met for each level, so it depends
			// on file order.
			if(!levelDict.ContainsKey(level)){
				levelDict.Add(level, new Dictionary<int, List<KanjiData>>());
				firstUnitDict.Add(level, unit);
			}
			
			if(!levelDict[level].ContainsKey(unit)){
				levelDict[level].Add(unit, new List<KanjiData>());
			}
			levelDict[level][unit].Add(rawData[i]);
		
			if(!unitDict.ContainsKey(unit)){
				unitDict.Add(unit, new List<KanjiData>());
			}
			unitDict[unit].Add(rawData[i]);
		}
	}

	public static List<KanjiData> GetKanjis(int unit, bool copy = false){
		if(unitDict.ContainsKey(unit)){
			// With copy false the caller gets the cached list itself, and changes to it affect
			// later lookups.
			return copy ? new List<KanjiData>(unitDict[unit]) : unitDict[unit];
		} else {
			return null;
		}
	}
	public static int GetKanjiQuantity(int unit){
		return unitDict[unit].Count;
	}
	public static int GetMaxUnit()
       {
           // The unit of the last record in file order is taken as the maximum.
           return rawData[rawData.Length - 1].unit;
       }
	public static int GetMaxUnit(int level){
		// Example: if level 4's first unit is 11, GetMaxUnit(5) returns 10; with no entry for
		// level - 1 it falls back to the overall maximum.
		if(firstUnitDict.ContainsKey(level - 1)){
			return firstUnitDict[level - 1] - 1;
		}
		return GetMaxUnit();
	}
}

public class KanjiExampleData
{
	public int index;
	public string kanji;
	public string hiragana;
	public string chinese_vietnamese;
	public string meaning;
}
