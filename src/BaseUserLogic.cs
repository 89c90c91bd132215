using System.IO;
using LitJson;
using UnityEngine;

/// <summary>
/// The player's data, kept as JSON in the app's data folder and read on first use.
/// </summary>
public class BaseUserLogic<T> where T : BaseUserData, new()
{
    private static T s_User;

    public static T user
    {
        get
        {
            if (s_User == null)
            {
                string path = FilePath();
                s_User = File.Exists(path) ? JsonMapper.ToObject<T>(File.ReadAllText(path)) : new T();
            }
            return s_User;
        }
    }

    public static void SaveLocal()
    {
        File.WriteAllText(FilePath(), JsonMapper.ToJson(user));
    }

    protected static void DoNothing()
    {
    }

    private static string FilePath()
    {
        return Path.Combine(Application.persistentDataPath, typeof(T).Name + ".json");
    }
}
