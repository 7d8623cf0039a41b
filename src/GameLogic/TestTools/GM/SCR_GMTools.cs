/*
 * Loads the GM tools UI prefab through SCR_ResourcesLoad on wake and parents an instance under
 * this object.
 */
using UnityEngine;

namespace GameLogic.TestTools.GM
{
    public class SCR_GMTools : MonoBehaviour
    {
        // Use this for initialization
        void Awake()
        {
            GameObject go = Instantiate(Load.SCR_ResourcesLoad.ResourcesLoad<GameObject>("NewRes/Prefabs/UI/Tools/GM"));
            go.transform.SetParent(gameObject.transform);
        }
    }
}
