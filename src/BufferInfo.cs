/*
 * Loads the client buff table on Awake and can add buff icons, cloned from a template image, into
 * a container.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;

public class BufferInfo : MonoBehaviour
{
    public int m_BuffCount;
    public Transform m_BuffCon;
    public Image m_BuffItem;
    private List<Image> lst_BuffIcon = new List<Image>();
    private List<string> lst_BuffType = new List<string>();
    private ConfigTable BuffTable;
    private Image buffGo;

    /// <summary>
    /// The icon sprite comes from the table's BuffIcon column for buffType, and each clone is
    /// tracked in lst_BuffIcon. With setDep, the clone moves to sibling position uDep among the
    /// container's children instead of staying last.
    /// </summary>
    private void AddBuffIcon(string buffType, bool setDep = false, int uDep = 0)
    {
        this.buffGo = UnityEngine.Object.Instantiate<Image>(this.m_BuffItem);
        this.buffGo.sprite = GameLogic.Load.CSLoadAtlas.f_instance.LoadSprite(this.BuffTable.GetValue(buffType, "BuffIcon"));
        this.buffGo.transform.SetParent(this.m_BuffCon);
        this.buffGo.transform.localScale = Vector3.one;
        this.lst_BuffIcon.Add(this.buffGo);
        if (setDep)
        {
            this.buffGo.transform.SetSiblingIndex(uDep);
        }
    }

    private void Awake()
    {
        this.BuffTable = ConfigData.GetValue("SkillBuff_Client");
        this.lst_BuffIcon.Clear();
        this.lst_BuffType.Clear();
    }

    public void AddBuffer(SkillEnum.ChangeProperty buffType)
    {
    }

    public void DelBuffer(SkillEnum.ChangeProperty buffType)
    {
    }
}
