using UnityEngine;

public class ShopStart : MonoBehaviour {
    //商店
    public GameObject m_ShopBtn;
	// Use this for initialization
	void Start () {
	
	}


    /// <summary>
    /// Always opens shop 1, the default.
    /// </summary>
    public void HandleShopBtn(GameObject go)
    {
        ShopPanel.GetInst().ShowPanel();
    }

}
