/*
 * Holds a ranking tab's name label and image for other code to set.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankTab : MonoBehaviour
{
    public Text m_NameTxt;
    public Image m_TabImg;
}
