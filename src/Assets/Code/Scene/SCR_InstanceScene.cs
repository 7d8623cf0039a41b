/*
 * Sets up an instance battle scene. Awake publishes the component through the static f_Instance
 * accessor. Start makes the loaded scene active, hides the child camera and light, shows the role
 * light, and then spawns the scene prefab.
 */
using UnityEngine;
using Assets.Code.Load;
// ReSharper disable once CheckNamespace
namespace Assets.Code.Scene
{
    class SCR_InstanceScene : MonoBehaviour
    {
        private static SCR_InstanceScene ms_Instance;
        public Animation  _BattleShowWall;
        private void Awake()
        {
            ms_Instance = this;
        }
        private void Start()
        {
            // Making this scene active first means that objects instantiated afterwards, including
            // the prefab from Init, are placed in it rather than in the previously active scene.
            UnityEngine.SceneManagement.SceneManager.SetActiveScene(UnityEngine.SceneManagement.SceneManager.GetSceneByName(
               LoadingScene._sceneName));
            Transform ChildCamera =transform.Find("MainCamera");    
            if(ChildCamera != null)
                ChildCamera.gameObject.SetActive(false);
           Transform RoleLight =transform.Find("RoleLight");
            if(RoleLight != null)
                RoleLight.gameObject.SetActive(true);
           Transform ChildLight = transform.Find("light");    
		    if(ChildLight != null)
                ChildLight.gameObject.SetActive(false);

            Init();
        }
        /// <summary>
        /// 实例化场景obj；
        /// </summary>
        private void Init()
        {
            CSPrefabMgr.f_instance.CreateGameObject("PRE_InstanceScene");
        }

        public static SCR_InstanceScene f_Instance
        {
            get { return ms_Instance; }
        }
    }
}
