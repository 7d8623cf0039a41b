/*
 * Component holding one public ChoiceItem reference and no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ShangYeItem : MonoBehaviour {

	public ChoiceItem m_ChoiceItem;
}
