/*
 * Shows one hero's row in an attack list, filling the hero display and then the attack bar through
 * DrawInfo from SoldierAttackItem.
 */
using UnityEngine;

public class HeroAttackItem : SoldierAttackItem {
	
	public HeroInfoItem m_HeroInfoItem;
	
	public void ShowInfo(int nId,int nCurAttack,int nMaxAttack,int nType)
	{
		HeroInfo heroinfo;
		// Type 1 looks up the player's own hero. Any other type is an enemy, taken from the scene,
		// or for a robot enemy built from the local hero table with its level, quality and stars
		// set from the scene.
		if (nType == 1) {
			heroinfo = HeroData.GetHeroInfo (nId);
		} else {
			//判断敌人是否是机器人
			bool bEnemyIsRobot = SceneInit.GetInst().BEnemyIsRobot();
			//要数据统一，最好是机器人的英雄也产生GUID，为了目前战场单个英雄信息上tip显示，采用GetLocalHeroInfo
			if(bEnemyIsRobot)
			{
				heroinfo = HeroData.GetLocalHeroInfo(nId, true);
				heroinfo.iLevel = SceneInit.GetInst().GetEnemyLevel();
				heroinfo.iQuality = SceneInit.GetInst().GetEnemyHeroQuality();
				heroinfo.iStarLevel = SceneInit.GetInst().GetEnemyHeroStarLevel();
			}else{
				heroinfo = SceneInit.GetInst().GetEnemyByID (nId);
			}
		}
		
		m_HeroInfoItem.ShowInfo (heroinfo, 1, 0, true,false,true,false,false);
		
		DrawInfo (nCurAttack, nMaxAttack);
	}
	
	public void ShowInfo(HeroInfo hero,int nCurAttack,int nMaxAttack){
		m_HeroInfoItem.ShowInfo (hero, 1, 0, true, false, true, false, true);
		DrawInfo (nCurAttack, nMaxAttack);
	}
}
