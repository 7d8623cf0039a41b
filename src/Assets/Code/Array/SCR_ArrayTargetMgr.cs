/*
 * Keeps a static handle to the scene's instance, set in Awake and cleared in OnDestroy. It routes
 * nearest-target lookups to one of three target sets according to the enemy hero index.
 */
namespace Assets.Code.Array
{
    using System;
    using UnityEngine;

    internal class SCR_ArrayTargetMgr : MonoBehaviour
    {
        public SCR_ArrayTarget m_scrArrayTargetOne;
        public SCR_ArrayTarget m_scrArrayTargetThree;
        public SCR_ArrayTarget m_scrArrayTargetTwo;
        public static SCR_ArrayTargetMgr ms_instance;

        private void Awake()
        {
            ms_instance = this;
        }

        private void OnDestroy()
        {
            ms_instance = null;
        }

        /// <summary>
        /// Index 0 uses the One set and 1 uses the Two set. Any other value, not just 2, uses the
        /// Three set.
        /// </summary>
        public Transform GetNearestArrayTarget(Transform _transform)
        {
            if (SceneBase.ms_uEnemyHeroIndex == 0)
            {
                return this.m_scrArrayTargetOne.GetNearestArrayTarget(_transform);
            }
            if (SceneBase.ms_uEnemyHeroIndex == 1)
            {
                return this.m_scrArrayTargetTwo.GetNearestArrayTarget(_transform);
            }
            return this.m_scrArrayTargetThree.GetNearestArrayTarget(_transform);
        }
    }
}
