/*
 * Holds the UI parts of one pooled head health bar, which BloodProgress fills, labels, shows and
 * hides.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;

public class BloodMgr : MonoBehaviour
{
    public GameObject m_SoliderImg;
    public GameObject m_TankImg;
    public Image m_BloodImg;
    public Text m_ArmyNumTxt;
    public Image m_FloorImg;
    public Image m_SurfaceImg;
}
