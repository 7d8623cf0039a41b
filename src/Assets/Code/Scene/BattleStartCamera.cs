/*
 * Provides the Animator callbacks for the boss showcase at the start of a battle. ShowBoss pauses
 * game time and spawns the boss from the enemy hero pool, using the prefab named in its
 * Hero_Common row. It then places and turns the boss and plays its ShowTime clip on unscaled time,
 * so the clip runs while time is paused. RemoveBoss resumes time and hides the boss, so it depends
 * on ShowBoss having set m_Boss.
 */
using System;
using UnityEngine;
using Assets.Code.UI.Common;
using Assets.Code.Framework;

namespace Assets.Code.Scene
{
    /// <summary>
    /// 战斗开始时展示BOSS的镜头回调
    /// </summary>
    internal class BattleStartCamera : MonoBehaviour
    {
        private Transform m_Boss;

        public void ShowBoss()
        {
            CSTimeScaleMgr.f_instance.IsPauseTime(true);
            int iBossID = (int)SceneInit.GetInst()._sceneBase.m_uShowBossID;
            ConfigRow row = ConfigData.GetValue("Hero_Common", iBossID.ToString());
            string prefabPath = row.GetValue("PrefabPath");
            // The pool key is the part of the path after the last '/'. If the path has no slash,
            // LastIndexOf returns -1 and the whole path is used.
            string prefabName = prefabPath.Substring(prefabPath.LastIndexOf('/') + 1);
            m_Boss = PoolHandler.GetInst().herosEnemyPool.Spawn(prefabName);
            m_Boss.position = new Vector3(82.7f, 0f, 0f);
            m_Boss.rotation = Quaternion.LookRotation(Vector3.left);
            m_Boss.GetComponent<Animator>().updateMode = AnimatorUpdateMode.UnscaledTime;
            m_Boss.GetComponent<Animator>().Play("ShowTime", -1, 0f);
            // This object's own Animator is also moved to unscaled time, so the camera animation
            // keeps running during the pause.
            gameObject.GetComponent<Animator>().updateMode = AnimatorUpdateMode.UnscaledTime;
        }

        public void RemoveBoss()
        {
            // Turns the damage-number pool object back on as well as resuming time.
            SCR_GameObjectPool.f_pUIDamageNumPool.gameObject.SetActive(true);
            CSTimeScaleMgr.f_instance.IsPauseTime(false);
            m_Boss.gameObject.SetActive(false);
        }
    }
}
