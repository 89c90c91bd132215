// The scenes that only the host's popup command opens: Store, Screenshot and Alphabet.
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Build;

public static partial class Scenes
{
    static partial void RegisterStore()
    {
        Engine.RegisterScene("Store", Store);
        // Screenshot's controller gets a NativeShare beside it, and its image is sized 560 by 560,
        // all while the root is still inactive.
        Engine.RegisterScene("Screenshot", () => Scene<BaseScreenshotController>(c =>
        {
            c.gameObject.AddComponent<NativeShare>();
            ((Image)Get(c, "m_Image")).GetComponent<RectTransform>().sizeDelta = new Vector2(560, 560);
        }));
        Engine.RegisterScene("Alphabet", Alphabet);
    }

    // Tabs in StoreData.StoreTab order; each toggle shows its tab. Each entry holds its own button.
    static void Store()
    {
        // Fill gives each tab controller its own children, including a button for each of its
        // OnXxxButtonTap handlers; Into then moves each named button under its entry object.
        Scene<BaseStoreController>(c =>
        {
            var free = Fill(Tab(c, "FreeTab").AddComponent<BaseStoreFreeController>());
            var item = Fill(Tab(c, "ItemTab").AddComponent<BaseStoreItemController>());
            Into(free, "Like", "m_LikeOnFacebook");
            Into(free, "Rate5Stars", "m_Rate5Stars");
            Into(free, "Subscribe", "m_SubscribeYoutube");
            Into(free, "Share", "m_Share");
            Into(free, "Connect", "m_ConnectFacebook");
            Into(item, "BuyRemoveAdsPermanently", "m_RemoveAdsPermanently");
            var group = Add<ToggleGroup>(c, "Tabs");
            // The tabs must follow StoreData.StoreTab order, because the toggle at index i starts
            // on only when i equals BUY_GEM, and its tab is the only one shown at first.
            GameObject[] tabs = { free.gameObject, Tab(c, "BuyGemTab"), item.gameObject };
            string[] names = { "Free", "BuyGem", "Item" };
            Set(c, "m_Toggles", tabs.Select((tab, i) =>
            {
                Toggle t = Add<Toggle>(group, names[i]);
                t.isOn = i == (int)StoreData.StoreTab.BUY_GEM;
                tab.SetActive(t.isOn);
                t.group = group;
                // Each toggle's value sets its tab's active state, so switching within the group
                // hides the old tab and shows the new one.
                t.onValueChanged.AddListener(tab.SetActive);
                return t;
            }).ToArray());
        });
    }

    static GameObject Tab(Component store, string name)
    {
        // Adding a RectTransform replaces the tab's plain Transform, as UI children need.
        GameObject tab = Child(store, name);
        tab.AddComponent<RectTransform>();
        return tab;
    }

    static void Into(Component tab, string button, string entry)
    {
        // Searches inactive children as well, then reparents the button under the entry's
        // GameObject, keeping its local position; First throws if no button has that name.
        tab.GetComponentsInChildren<Button>(true).First(b => b.name == button).transform.SetParent(((GameObject)Get(tab, entry)).transform, false);
    }

    static void Alphabet()
    {
        Scene<BaseAlphabetController>(c =>
        {
            // Loads the Data/Hiragana, Data/Katakana and Data/Romaji text assets into the matching
            // m_…Texts fields.
            foreach (string s in new[] { "Hiragana", "Katakana", "Romaji" }) Set(c, "m_" + s + "Texts", Resources.Load<TextAsset>("Data/" + s));
            var item = (BaseAlphabetItem)Get(c, "m_ItemPrefab");
            // The item prefab sits inactive under the content object, holding a Button and an
            // AlphabetCell that its clones copy.
            item.transform.SetParent((Transform)Get(c, "m_Content"), false);
            item.gameObject.SetActive(false);
            item.gameObject.AddComponent<Button>();
            item.gameObject.AddComponent<AlphabetCell>();
            var group = Add<ToggleGroup>(c, "Scripts");
            // The Hiragana toggle made by Fill is moved into the group and starts on; the Katakana
            // toggle is made in the same group.
            Toggle hiragana = (Toggle)Get(c, "m_HiraganaToggle");
            hiragana.transform.SetParent(group.transform, false);
            hiragana.isOn = true;
            hiragana.group = group;
            hiragana.onValueChanged.AddListener(c.OnSwitchToHiragana);
            Toggle katakana = Add<Toggle>(group, "KatakanaToggle");
            katakana.group = group;
            katakana.onValueChanged.AddListener(c.OnSwitchToKatakana);
        });
    }
}

// Scene content of the alphabet cell prefab: its Button calls OnButtonTap (the Inspector's call,
// which clones keep), and a cell takes its character's name so that `tap` can pick it.
public class AlphabetCell : MonoBehaviour
{
    void Awake()
    {
        // Awake runs when a clone first becomes active, so each cell's button calls the
        // OnButtonTap of its own item.
        GetComponent<Button>().onClick.AddListener(GetComponent<BaseAlphabetItem>().OnButtonTap);
    }

    void Start()
    {
        // Renames the cell after its character so that tap can find it by name; a cell whose text
        // is a single space keeps the name it has.
        string ch = ((TextMeshProUGUI)Build.Get(GetComponent<BaseAlphabetItem>(), "m_Text")).text;
        if (ch != " ") name = ch;
    }
}
