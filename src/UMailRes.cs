/*
 * Shows one resource attachment: loads the sprite for the resource type's icon and shows the count
 * with an "x" prefix, 50 becoming "x50".
 */
using UnityEngine;
using UnityEngine.UI;

public class UMailRes : MonoBehaviour
{
    public Text m_ResNumText;
    public Image m_ResImg;

    public void Init(int resType, int resNum)
    {
        m_ResImg.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite(RoleResData.GetIcon((ResType)resType));
        m_ResNumText.text = "x" + resNum.ToString();
    }
}
