/*
 * Names the loading scene that MainController sets as the scene manager's loading scene.
 */
using SS.Scene;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

public class LoadingController : Controller
{
    public const string LOADING_SCENE_NAME = "Loading";

    public override string SceneName()
    {
        return LOADING_SCENE_NAME;
    }
}
