/*
 * Finishes the hero-run sequence. HeroRunEnd turns off the hero list scene's animation component,
 * resets the main panel's position and re-activates the UI camera and the UI manager objects. It
 * then schedules three delayed steps: the announcement panel at 0.4 s, the main panel's return at
 * 1.5 s and the guide check at 2.3 s.
 */
using UnityEngine;

namespace Assets.Code.UI.Main
{
    class MainUIAnimationCallBack : MonoBehaviour
    {
        public void HeroRunEnd()
        {
            MainHeroListScene.f_instance.m_zsAnimation.enabled = false;

            MainScenePanel mainPanel = MainSceneLoader.f_instance._uiLayerA.GetComponent<MainScenePanel>();
            mainPanel.ResetMainScenePanelPos();

            // Invoke finds its target by the method's name as a string, so renaming any of these
            // three private methods stops that step from running.
            Invoke("ShowMainScenePanel", 1.5f);
            Invoke("ShowAnnouncementCPanel", 0.4f);
            Invoke("ShowGuide", 2.3f);
            MainUIManager.f_instance.m_UICamera.gameObject.SetActive(true);
            MainUIManager.f_instance.gameObject.SetActive(true);
        }

        private void ShowAnnouncementCPanel()
        {
            //喇叭UI显隐放到此处
            Assets.Code.Load.CSPrefabMgr.f_instance.CreateUIGameObject("AnnouncementCDPanel", (Vector2)new Vector3(0, 0, 0), MainSceneLoader.f_instance._uiLayerD);
        }

        private void ShowGuide()
        {
            Guide.GetInst().CheckGuide();
        }

        private void ShowMainScenePanel()
        {
            MainScenePanel mainPanel = MainSceneLoader.f_instance._uiLayerA.GetComponent<MainScenePanel>();
            mainPanel.BackFromHero();
        }

        public void HideHeroRun()
        {
            this.transform.parent.gameObject.SetActive(false);
        }
    }
}
