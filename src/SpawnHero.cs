/*
 * Spawns a configured hero and its troops for one side and groups them into armies, and can also
 * respawn a pooled hero at the same spot. CreateChar reads the Hero_Common config row for
 * m_iCharId and registers the side's total soldier count with CSArmyMgr. It then builds ArmyNum
 * armies, each led by a captain and filled out with followers up to SoldierNum. AgainCerateChar
 * reuses a pooled instance instead of building armies.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.Code.RefreshSoldier;
using Assets.Code.SaveData;
using Assets.Code.Army;

public class SpawnHero : MonoBehaviour {
    public Enum_EntitySide m_eSide;
    public int m_iCharId = 0;
    public int m_iNPCId = 0;
    public bool m_bControl = false;
    private Transform _transform;
    private ConfigRow info = null;
    private float m_fPreRefreshPosZ = -1;
    /// <summary>
    /// Caches the transform for the spawn position, so CreateChar and AgainCerateChar rely on Awake
    /// having run.
    /// </summary>
    void Awake() {
        _transform = transform;
    }

    public void SetData(int CharId, int NPCId, bool bControl) {
        m_iCharId = CharId;
        m_iNPCId = NPCId;
        m_bControl = bControl;
    }

    public void CreateChar(int uSpawnIndex = -1) {
        CreateCharWait(uSpawnIndex);
    }
    private void CreateCharWait(int uSpawnIndex) {
        info = ConfigData.GetValue("Hero_Common", m_iCharId.ToString());
        CSArmyMgr.InitSurplusHero(m_iCharId, int.Parse(info.GetValue("AllSoldierNum")), m_eSide, this);
        // Soldiers are split with integer division: SoldierNum 10 and ArmyNum 2 give 5 per army,
        // while 7 and 2 give 3 each, 6 in total. An ArmyNum of 0 skips the loop, so the division
        // never runs.
        int iSoldierNum = int.Parse(info.GetValue("SoldierNum")), createNum = int.Parse(info.GetValue("ArmyNum"));
        int radius = int.Parse(info.GetValue("ArmyRadius"));
        FightBase fb = null;
        // Every unit marches toward a point 999 units left of the spawn for the Mine side and 999
        // units right for any other side.
        Vector3 targetPos = m_eSide == Enum_EntitySide.Mine ? _transform.position + Vector3.left * 999 : _transform.position + Vector3.right * 999;
        for (int i = 0; i < createNum; i++) {
            // With exactly one soldier per army, each army holds only its captain and gets no uID.
            if (iSoldierNum / createNum == 1) {
                fb = CSCityStartSpawnHeroMgr.CreateOneHero(m_iCharId, m_iNPCId, m_eSide, true, targetPos,
                    true, false, 0, uSpawnIndex, false);
                CSArmyMgr.AddAllHp(fb);
                CSArmy army = CSArmyMgr.InitArmy(m_iCharId, m_eSide, fb, false);
                fb.m_army = army;
                if (army.m_captain == null) {
                    CSArmyMgr.SetCaptain(fb, army);
                }
                CSArmyMgr.AddArmyMember(fb, army);
            } else {
                fb = CSCityStartSpawnHeroMgr.CreateOneHero(m_iCharId, m_iNPCId, m_eSide, true, targetPos,
                    true, false, 0, uSpawnIndex, false);
                CSArmyMgr.AddAllHp(fb);
                CSArmy army = CSArmyMgr.InitArmy(m_iCharId, m_eSide, fb, false);
                fb.m_army = army;
                if (army.m_captain == null) {
                    CSArmyMgr.SetCaptain(fb, army);
                }
                CSArmyMgr.AddArmyMember(fb, army);
                // Armies that have followers are numbered from 1 in creation order.
                army.uID = i + 1;
                // The captain counts as one soldier, so 5 per army yields 4 followers.
                int createCount = iSoldierNum / createNum - 1;
                List<int> lHeroId = new List<int>();
                bool isHaveGroup = false;
                if (fb.m_CharData.m_sSoldierGroup.Equals(string.Empty)) {
                    for (int k = 0; k < createCount; ++k)
                        lHeroId.Add(m_iCharId);
                } else {
                    isHaveGroup = true;
                    // The group is read as semicolon-separated id,count pairs: "101,2;102,3"
                    // expands to 101,101,102,102,102. Only the first createCount ids are spawned.
                    string[] p1 = fb.m_CharData.m_sSoldierGroup.Split(';');
                    for (int pi = 0, max = p1.Length; pi < max; ++pi) {
                        string[] p2 = p1[pi].Split(',');
                        for (int p2i = 0; p2i < int.Parse(p2[1]); ++p2i)
                            lHeroId.Add(int.Parse(p2[0]));
                    }
                }
                for (int j = 0; j < createCount; j++) {
                    // Without a group every list entry is m_iCharId, so the NPC id is that id
                    // unless m_iNPCId is 0.
                    int npcId = isHaveGroup ? lHeroId[j] : (m_iNPCId == 0 ? 0 : lHeroId[j]);
                    fb = CSCityStartSpawnHeroMgr.CreateOneHero(lHeroId[j], npcId, m_eSide, true, targetPos,
                        true, false, isHaveGroup?m_iCharId:0, uSpawnIndex, false);
                    fb.m_army = army;
                    CSArmyMgr.AddArmyMember(fb, army);
                }
            }
        }
    }

    public void AgainCerateChar() {
        GameObject spawnInstance = PoolHandler.GetInst().GetHeroGameObject(m_iCharId, m_eSide);
        Transform lInstanceTransform = spawnInstance.transform;
        // Position and rotation are set before SetActive, so the pooled hero becomes active
        // already at the spawner's pose.
        lInstanceTransform.position = _transform.position;
        lInstanceTransform.rotation = _transform.rotation;
        spawnInstance.SetActive(true);
        FightBase fb = spawnInstance.GetComponent<FightBase>();
        fb.m_StateHandler.Born();
        CharacterInMap.AddHero(fb);
    }

    void OnDrawGizmosSelected() {
        if (!enabled) return;
        Vector3 center = transform.position;
        // Mine spawners draw red and all others blue. The arrow runs from 0.2 to 0.5 along
        // forward, with two 0.1 barbs angled back.
        Gizmos.color = m_eSide == Enum_EntitySide.Mine ? Color.red : Color.blue;
        Gizmos.DrawWireSphere(center, 0.2f);
        Gizmos.DrawLine(center + transform.forward * 0.2f, center + transform.forward * 0.5f);
        Gizmos.DrawLine(center + transform.forward * 0.5f, center + transform.forward * 0.5f + transform.rotation * new Vector3(0.1f, 0, -0.1f));
        Gizmos.DrawLine(center + transform.forward * 0.5f, center + transform.forward * 0.5f + transform.rotation * new Vector3(-0.1f, 0, -0.1f));
    }
}
