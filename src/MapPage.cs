/*
 * Fills this page's stage widgets from the units of level m_Level, in the dictionary's enumeration
 * order: the nth unit goes to the nth MapStage. If the level is not in the dictionary, the page is
 * left as it is.
 */
using UnityEngine;

public class MapPage : MonoBehaviour
{
    [SerializeField]
    private int m_Level;
    [SerializeField]
    private MapStage[] m_Stages;

    public MapMode mapMode
    {
        get;
        set;
    }

    public void Refresh()
    {
        if (Kanjis.levelDict.ContainsKey(m_Level))
        {
            var dictStage = Kanjis.levelDict[m_Level];
            int index = 0;
            foreach (var pair in dictStage)
            {
                int unit = pair.Key;
                // m_Stages must hold at least as many widgets as the level has units.
                m_Stages[index].SetData(m_Level, unit, mapMode);
                m_Stages[index].Refresh();
                index++;

            }
        }
    }

    public void RefreshAvatar()
    {
        if (Kanjis.levelDict.ContainsKey(m_Level))
        {
            var dictStage = Kanjis.levelDict[m_Level];
            int index = 0;
            foreach (var pair in dictStage)
            {
                // Follows the same order as Refresh, so each widget matches the unit it was given.
                m_Stages[index].RefreshAvatar();
                index++;
            }
        }
    }
}
