/*
 * Hides any tips shown by TipsManager every time a scene finishes loading, by subscribing to
 * SceneManager.sceneLoaded in Awake.
 */
using Assets.Code.Framework;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelLoaded : MonoBehaviour {
    void Awake()
    {
        SceneManager.sceneLoaded += LevelWasLoaded;
    }

    /// <summary>
    /// Unity5.4+版本后会在每次加载场景后调用一次
    /// </summary>
    private void LevelWasLoaded(Scene scene,LoadSceneMode mode)
    {
        TipsManager.GetInst().HideTips();
    }

}
