// The games and their results: GameWrite, GameMean, Pause, Win, Lose, ChallengeWin, ChallengeLose.
using System.Linq;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Build;

public static partial class Scenes
{
    /// <summary>
    /// Win uses Result alone, Lose adds its kanji replay to it, and both challenge screens use
    /// Record, which adds the new-record label; Pause needs only what Fill makes.
    /// </summary>
    static partial void RegisterGames()
    {
        Engine.RegisterScene("GameWrite", () => Scene<GameWriteController>(GameWrite));
        Engine.RegisterScene("GameMean", () => Scene<GameMeanController>(GameMean));
        Engine.RegisterScene("Pause", () => Scene<PauseController>());
        Engine.RegisterScene("Win", () => Scene<WinController>(Result));
        Engine.RegisterScene("Lose", () => Scene<LoseController>(Lose));
        Engine.RegisterScene("ChallengeWin", () => Scene<ChallengeWinController>(Record));
        Engine.RegisterScene("ChallengeLose", () => Scene<ChallengeLoseController>(Record));
    }

    // What both games hold: effects hidden until shown, the HP bar's shake, the fly texts, the skeletons.
    static void Game(GameController c)
    {
        // Fill leaves these new children active, so they are hidden here to start off as a scene
        // file would keep them.
        foreach (string f in new[] { "m_Hit", "m_Appear", "m_CrackGlass" }) ((GameObject)Get(c, f)).SetActive(false);
        ((GameObject)Get(Get(c, "m_Timer"), "m_TimeWarning")).SetActive(false);
        ((Animation)Get(Get(c, "m_Timer"), "m_Animation")).wrapMode = WrapMode.Loop;
        ((Slider)Get(c, "m_PlayerHP")).gameObject.AddComponent<Animation>().wrapMode = WrapMode.Loop;
        ((Slider)Get(c, "m_MonsterHP")).gameObject.AddComponent<RectTransform>();
        // Each fly text gets a TextMeshProUGUI on the object Fill made for its field.
        foreach (string f in new[] { "m_ExpText", "m_DamageText", "m_LevelUpText" }) ((Component)Get(c, f)).gameObject.AddComponent<TextMeshProUGUI>();
        var skeletons = (SkeletonManager)Get(c, "m_SkeletonManager");
        foreach (string f in new[] { "m_MonsterSkeletonsN5", "m_MonsterSkeletonsN4", "m_MonsterSkeletonsN3", "m_BossSkeletons" })
        {
            // Each monster list gets two new, empty SkeletonDataAsset objects, and the football
            // monster gets one.
            Set(skeletons, f, new[] { new SkeletonDataAsset(), new SkeletonDataAsset() });
        }
        Set(skeletons, "m_FootballMonster", new SkeletonDataAsset());
    }

    static void GameWrite(GameWriteController c)
    {
        Game(c);
        WritingArea((WriteController)Get(c, "m_Writer"));
        GameObject finger = ((Component)Get(c, "m_Finger")).gameObject;
        // The finger hint gets a caption and starts hidden.
        finger.AddComponent<TextMeshProUGUI>().text = "Tap here";
        finger.SetActive(false);
    }

    // The writing area: the painter under the pointer triggers, the camera that sees the kanji and
    // the sphere that follows the pointer through the stroke nodes.
    static void WritingArea(WriteController writer)
    {
        var painter = (Painter)Get(writer, "m_Painter");
        // The camera Fill made for the painter is destroyed and its field pointed at the writer's
        // camera, so the painter and the writer share one orthographic camera.
        Object.Destroy(((Camera)Get(painter, "m_Camera2D")).gameObject);
        Set(painter, "m_Camera2D", Ortho((Camera)Get(writer, "m_Camera2D")));
        // A 15 by 15 brush is 225 pixels, so SetPixels gets one white entry per pixel.
        var brush = new Texture2D(15, 15);
        brush.SetPixels(Enumerable.Repeat(Color.white, 225).ToArray());
        Set(painter, "m_MaskShape", brush);
        // This trigger on the painter's object is the one the host's draw command finds; its down
        // and up events reach the painter's press and release handlers.
        var pointer = painter.gameObject.AddComponent<PointerTrigger>();
        pointer.onDown.AddListener(painter.OnPressed);
        pointer.onUp.AddListener(painter.OnReleased);
        GameObject sphere = ((Transform)Get(writer, "m_Sphere")).gameObject;
        sphere.AddComponent<KanjiSphere>();
        Trigger(sphere, 10);
        KanjiPrefabs((KanjiRenderer)Get(writer, "m_KanjiRenderer"));
    }

    // A camera that maps one screen pixel to one world unit.
    static Camera Ortho(Camera camera)
    {
        // orthographicSize is half the view's height, so the view spans 1136 world units from top
        // to bottom; at z -10 the camera sees objects placed at z 0.
        camera.orthographic = true;
        camera.orthographicSize = 568;
        camera.transform.position = new Vector3(0, 0, -10);
        return camera;
    }

    // A stroke renderer's prefabs, active under an inactive holder so that their clones are active;
    // a node is shown only while it is a stroke's start.
    static void KanjiPrefabs(KanjiRenderer r)
    {
        // Only the holder is inactive; the line and node prefabs stay active themselves, so their
        // clones come out active.
        GameObject holder = Child(r, "Prefabs"), line = (GameObject)Get(r, "m_LinePrefab"), node = (GameObject)Get(r, "m_NodePrefab");
        holder.SetActive(false);
        line.AddComponent<LineRenderer>();
        node.AddComponent<KanjiNode>();
        // The node's renderer starts disabled; the host's screen reads this enabled flag to mark a
        // stroke's start.
        node.AddComponent<MeshRenderer>().enabled = false;
        Trigger(node, 25);
        line.transform.SetParent(holder.transform, false);
        node.transform.SetParent(holder.transform, false);
        ((Component)Get(r, "m_PaintBrush")).gameObject.SetActive(false);
    }

    static void Trigger(GameObject go, float radius)
    {
        // As a trigger, the sphere reports overlaps without blocking other colliders; the radius
        // is in the object's local units.
        var collider = go.AddComponent<SphereCollider>();
        collider.isTrigger = true;
        collider.radius = radius;
    }

    static void GameMean(GameMeanController c)
    {
        Game(c);
        // Four answer texts, Answer1 to Answer4, placed 100 units apart going down; i is the
        // lambda's own parameter, so each button's listener keeps its index, 0 to 3.
        Set(c, "m_AnswerButtonTexts", Enumerable.Range(0, 4).Select(i =>
        {
            TextMeshProUGUI text = Add<TextMeshProUGUI>(c, "Answer" + (i + 1));
            text.transform.position = new Vector3(0, -100 * i, 0);
            text.gameObject.AddComponent<Button>().onClick.AddListener(() => c.OnAnswerButtonTap(i));
            return text;
        }).ToArray());
        // m_O and m_X show their letters, O and X, while m_Frame gets no text; all three start
        // hidden and the field is set to the object's Transform.
        foreach (string f in new[] { "m_O", "m_X", "m_Frame" })
        {
            GameObject go = ((Component)Get(c, f)).gameObject;
            if (f != "m_Frame") go.AddComponent<TextMeshProUGUI>().text = f.Substring(2);
            go.SetActive(false);
            Set(c, f, go.transform);
        }
    }

    // The result screens: the score's stars.
    static void Result(ResultController c)
    {
        // Three stars, Star1 to Star3; m_Stars gets their GameObjects in that order.
        var score = (ResultScore)Get(c, "m_Score");
        Set(score, "m_Stars", Enumerable.Range(1, 3).Select(i =>
        {
            TextMeshProUGUI star = Add<TextMeshProUGUI>(score, "Star" + i);
            star.text = "★";
            return star.gameObject;
        }).ToArray());
    }

    static void Record(ResultController c)
    {
        Result(c);
        ((GameObject)Get(c, "m_NewRecord")).AddComponent<TextMeshProUGUI>().text = "NEW RECORD";
    }

    static void Lose(LoseController c)
    {
        Result(c);
        // The lose screen's own kanji renderer gets the same prefab setup as the writing game's.
        KanjiPrefabs((KanjiRenderer)Get(c, "m_KanjiRenderer"));
        ((Button)Get(c, "m_ReviveButton")).gameObject.AddComponent<CanvasGroup>();
        GameObject image = ((Component)Get(c, "m_KanjiRendererImage")).gameObject;
        // The raw image starts disabled; KanjiRendererImage gets the orthographic RenderCamera,
        // which also carries a KanjiRendererCamera.
        image.AddComponent<RawImage>().enabled = false;
        Camera camera = Ortho(Child(c, "RenderCamera").AddComponent<Camera>());
        camera.gameObject.AddComponent<KanjiRendererCamera>();
        Set(image.AddComponent<KanjiRendererImage>(), "m_RenderCamera", camera);
    }
}
