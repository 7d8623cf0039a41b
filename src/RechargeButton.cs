/*
 * Scene singleton whose Func opens the diamond purchase panel; the static reference is cleared
 * when the object is destroyed.
 */
using UnityEngine;

public class RechargeButton : MonoBehaviour 
{
	public static RechargeButton inst = null;
	void Awake()
	{
		inst = this;
	}
	public void Func()
	{
		BuyDiamond.GetInst().ShowPanel(null, 0);
	}

	public static RechargeButton GetInst() {  
        return inst;  
    }

    void OnDestroy()
    {
        inst = null;
    }
}
