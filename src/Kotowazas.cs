/*
 * Loads proverb records once from a JSON resource and serves them by index; each record picks its
 * meaning by the current language.
 */
using LitJson;
using UnityEngine;

public class KotowazaData
{
	public string kotowaza;
	public string hiragana;
	public string mean;
	public string mean_english;

	public string GetMeaning()
	{
		switch (Localizes.GetLanguage())
		{
			case "Vietnamese" :
				return mean;
			case "English" :
				return mean_english;
			default :
				// Languages other than Vietnamese and English get an empty string.
				return string.Empty;
		}
	}
}

public class Kotowazas
{
	private static KotowazaData[] datas;

	static Kotowazas()
	{
		datas = JsonMapper.ToObject<KotowazaData[]>(Resources.Load<TextAsset>("Data/Kotowazas.json").text);
	}

	public static KotowazaData Get(int index)
	{
		// An index past the end is clamped to the last proverb; a negative index is not clamped.
		if (index >= datas.Length)
		{
			return datas[datas.Length - 1];
		}

		return datas[index];
	}

	public static int KotowazaNumber()
       {
           return datas.Length;
       }
}
