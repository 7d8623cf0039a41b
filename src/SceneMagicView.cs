using UnityEngine;

//场面术法-界面控制
public class SceneMagicView : MonoBehaviour {
}
