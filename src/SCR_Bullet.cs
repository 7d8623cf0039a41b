/*
 * Returns a pooled projectile in two steps. DestroyBullet hides the body, stops new tail particles
 * and remembers the pool. After _fEmpennageShowTime, DestroyObj re-enables emission, shows the
 * body again, turns the trail renderer off and despawns into that pool.
 */
using UnityEngine;
using PathologicalGames;
using Assets.Code.Load;

class SCR_Bullet : MonoBehaviour {
	public GameObject _objBullet;//炸弹显示装置
	public GameObject _objEmpennage;//尾焰
	public float _fEmpennageShowTime = 2f;//尾焰显示时间
    private SpawnPool m_pPool;
    /// <summary>
    /// Set by DestroyBullet and cleared in DestroyObj, so repeated calls during the delay are
    /// ignored.
    /// </summary>
    private bool m_bIsBeganDestroy = false;
	//销毁物体
	public void DestroyBullet(SpawnPool _pool)
	{
        if (m_bIsBeganDestroy)
        {
            return;
        }
        m_bIsBeganDestroy = true;
        m_pPool = _pool;
        _objBullet.gameObject.SetActive (false);
        
		ParticleSystem[] _listParticle = _objEmpennage.GetComponentsInChildren<ParticleSystem> (true);

		for (int i = 0; i < _listParticle.Length; i++) {
            ParticleSystem.EmissionModule _pll = _listParticle[i].emission;
			_pll.enabled = false;
		}

		// The method is called by name after the delay, giving the tail particles already in
		// flight time to fade.
		Invoke ("DestroyObj", _fEmpennageShowTime);
	}

	public void DestroyObj()
	{
        ParticleSystem[] _listParticle = _objEmpennage.GetComponentsInChildren<ParticleSystem>(true);
        for (int i = 0; i < _listParticle.Length; i++)
        {
            ParticleSystem.EmissionModule _pll = _listParticle[i].emission;
            _pll.enabled = true;
        }
        _objBullet.gameObject.SetActive(true);
        CSPrefabMgr.SetTrailRendererEnable(_objEmpennage.transform, false);
        m_bIsBeganDestroy = false;
        // Uses the pool stored at the start of DestroyBullet.
        m_pPool.Despawn(transform);
    }
};
