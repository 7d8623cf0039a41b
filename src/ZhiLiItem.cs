/*
 * Holds a ChoiceItem reference and a Text label, with no behavior of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class ZhiLiItem : MonoBehaviour
{
	public ChoiceItem m_ChoiceItem;
	public Text m_PolityLb;

}
