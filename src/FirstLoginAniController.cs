/*
 * Relays animation-end callbacks to the FirstLoginMainPanel singleton. Each public method except
 * the empty AniEnd calls the method of the same name on the instance from GetInst().
 */
using UnityEngine;

public class FirstLoginAniController : MonoBehaviour {

	public void AniEnd()
    {
    }

    /// <summary>
    /// There is no null check on GetInst(), so the main panel instance must exist whenever one of
    /// these callbacks fires.
    /// </summary>
    public void Kc01End()
    {
        FirstLoginMainPanel.GetInst().Kc01End();
    }

    public void Kc02End()
    {
        FirstLoginMainPanel.GetInst().Kc02End();
    }

    public void Kc03End()
    {
        FirstLoginMainPanel.GetInst().Kc03End();
    }

    public void Kc04End()
    {
        FirstLoginMainPanel.GetInst().Kc04End();
    }

    public void Kc10End()
    {
        FirstLoginMainPanel.GetInst().Kc10End();
    }

    public void Kc12End()
    {
        FirstLoginMainPanel.GetInst().Kc12End();
    }

    public void Kc16End()
    {
        FirstLoginMainPanel.GetInst().Kc16End();
    }

    public void BaguaAniEnd()
    {
        FirstLoginMainPanel.GetInst().BaguaAniEnd();
    }
}
