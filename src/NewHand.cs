/*
 * Awake pauses time and sets the static flag that SceneTime checks, then at once resumes time,
 * clears the flag, destroys this object and sets guide step 0.
 */
using UnityEngine;

public class NewHand : MonoBehaviour
{
    public GameObject Exit;

    public static bool bPause = false;

    void Awake()
    {
        bPause = true;
        CSTimeScaleMgr.f_instance.IsPauseTime(true);


        ExitFun(Exit);
    }

    void ExitFun(GameObject go)
	{
		  CSTimeScaleMgr.f_instance.IsPauseTime(false);
          bPause = false;
          Destroy(this.gameObject);
          Guide.BattleUpdateGuideStep(0);
	}
}
