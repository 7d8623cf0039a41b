/*
 * Holds an item's starting x, which SCR_ListMgr sets and reads.
 */
using UnityEngine;

public class SCR_ItemMgr2 : MonoBehaviour
{
	public float f_fBeginX;
	public float f_ItemX;
}
