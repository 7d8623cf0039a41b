/*
 * Advances all registered ticks every frame unless the time scale is zero, and empties the tick
 * list whenever a scene loads.
 */
using UnityEngine;
using Assets.Code.Tool.Tick;
using UnityEngine.SceneManagement;

class SCR_TickMgr : MonoBehaviour 
{
    void Awake()
    {
        SceneManager.sceneLoaded += LevelWasLoaded;
    }

    void Update()
    {
        if (Time.timeScale == 0)
        {
            return;
        }
        CSTickMgr.OnFixedUpdate();
    }

    void LevelWasLoaded(Scene scene, LoadSceneMode mode)
    {
        CSTickMgr.Clear();
    }
}
