// The training scenes: the map of stages per level, the mode popup and the Learn flip cards.
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using static Build;

public static partial class Scenes
{
    /// <summary>
    /// Binds each training scene name to the method that builds it; the mode scene is built with no
    /// setup callback.
    /// </summary>
    static partial void RegisterTraining()
    {
        Engine.RegisterScene(MapController.MAP_SCENE_NAME, Map);
        Engine.RegisterScene(ModeController.MODE_SCENE_NAME, () => Scene<ModeController>());
        Engine.RegisterScene(LearnController.LEARN_SCENE_NAME, Learn);
    }

    // A page per supported level, a stage per unit of it; the page toggles (N5, N4, ...) turn the pages.
    static void Map()
    {
        Scene<MapController>(c =>
        {
            var snap = Child(c, "ScrollSnap").AddComponent<HorizontalScrollSnap>();
            snap._screensContainer = Child(snap, "Content").AddComponent<RectTransform>();
            // A page change passes the new page index to the map controller.
            snap.OnSelectionPageChangedEvent.AddListener(c.OnMapPageChanged);
            var pagination = (PaginationManager)Get(c, "m_PaginationManager");
            // The pagination's toggles turn the snap's pages and the snap sets the toggles back,
            // so both must refer to this same snap.
            pagination.scrollSnap = snap;
            pagination.enabled = false;
            Set(c, "pageColors", new[] { new Color(1f, 0.9f, 0.7f), new Color(0.8f, 0.95f, 0.8f), new Color(0.75f, 0.85f, 1f), new Color(0.95f, 0.8f, 0.9f) });
            Set(c, "m_Pages", Const.SUPPORTED_LEVELS.Select(level =>
            {
                // Toggles and pages are made in the same order of SUPPORTED_LEVELS, so toggle i
                // and page i stand for the same level.
                Child(pagination, "N" + level).AddComponent<Toggle>();
                MapPage page = Child(snap._screensContainer, "PageN" + level).AddComponent<MapPage>();
                Set(page, "m_Level", level);
                // A level missing from levelDict gets a page with no stages instead of failing.
                IEnumerable<int> units = Kanjis.levelDict.TryGetValue(level, out var dict) ? dict.Keys : Enumerable.Empty<int>();
                Set(page, "m_Stages", units.Select(unit =>
                {
                    GameObject go = Child(page, "Stage" + unit);
                    go.AddComponent<Button>();
                    MapStage stage = Fill(go.AddComponent<MapStage>());
                    // Three stars per stage, Star1 to Star3, each a text that shows ★.
                    Set(stage, "m_Stars", Enumerable.Range(1, 3).Select(i =>
                    {
                        GameObject star = Child(stage, "Star" + i);
                        star.AddComponent<TextMeshProUGUI>().text = "★";
                        return star;
                    }).ToArray());
                    return stage;
                }).ToArray());
                return page;
            }).ToArray());
            var vote = (GameObject)Get(c, "m_ButtonVote");
            vote.AddComponent<Button>();
            vote.AddComponent<VoteButton>();
            vote.SetActive(false);
        });
    }

    // The card (front: kanji and meaning; back: readings, meaning, examples) and the writing area.
    static void Learn()
    {
        Scene<LearnController>(c =>
        {
            var card = (KanjiCard)Get(c, "m_KanjiCard");
            var front = (GameObject)Get(c, "m_Front");
            var back = (GameObject)Get(c, "m_Back");
            // The front and back become children of the card so they follow it; the back starts
            // hidden so the front shows first.
            card.transform.SetParent((Transform)Get(c, "m_CardContainer"), false);
            front.transform.SetParent(card.transform, false);
            back.transform.SetParent(card.transform, false);
            back.SetActive(false);
            KanjiRenderer renderer = card.kanjiRenderer;
            // The kanji renderer goes on the front side.
            renderer.transform.SetParent(front.transform, false);
            // m_MeaningFront goes to the front, and the readings and the full meaning go to the
            // back.
            foreach (string f in new[] { "m_MeaningFront", "m_On", "m_Kun", "m_Meaning" })
            {
                ((Component)Get(card, f)).transform.SetParent((f == "m_MeaningFront" ? front : back).transform, false);
            }
            // Six example rows, each made of a word, its hiragana and its meaning (e.g.
            // KanjiWord3, KanjiHiragana3 and KanjiMeaning3 for row 3), then split by column into
            // three parallel arrays.
            var rows = Enumerable.Range(1, 6).Select(i => new[] { "KanjiWord", "KanjiHiragana", "KanjiMeaning" }
                .Select(f => Child(back.transform, f + i).AddComponent<TextMeshProUGUI>()).ToArray()).ToArray();
            Set(card, "m_KanjiWords", rows.Select(r => r[0]).ToArray());
            Set(card, "m_KanjiHiraganas", rows.Select(r => r[1]).ToArray());
            Set(card, "m_KanjiMeanings", rows.Select(r => r[2]).ToArray());

            // The writer's kanji renderer is the card's.
            WritingArea((WriteController)Get(c, "m_Writer"));

            ((Button)Get(c, "m_ClearButton")).gameObject.AddComponent<CanvasGroup>();
        });
    }
}
