/*
 * A singleton panel that starts hidden. GetReminder schedules Reminder after one second. Reminder
 * plays a sound, marks the panel active, shows it and destroys it 2.3 seconds later. OnDestroy
 * clears the instance and the flag.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Code.Scene;
using Assets.Code.UI.Common;
using Assets.Code.UI.Main;


public class ReminderPanel : MonoBehaviour
{
    static ReminderPanel _Init;
    public static bool IsActive;

    public static ReminderPanel GetInst()
    {  
        return _Init;
    }

    void Awake()
    {
        _Init = this;
        IsActive = false;
        gameObject.SetActive(false);
        int iHeroID = GetHero(SceneInit.GetInst().GetEnemyHerosIds(0));
    }

    void OnDestroy()
    {
        _Init = null;
        IsActive = false;
    }

    public void GetReminder()
    {
        // Invoke looks up the method by name, so renaming Reminder makes this call silently do
        // nothing.
        Invoke("Reminder", 1.0f);
    }

    void Reminder()
    {
        AudioHelper.GetInst().PlayEffect(31, 2.0f);
        IsActive = true;
        gameObject.SetActive(true);
        Destroy(gameObject, 2.3f);
    }
    int GetHero( List<int> HeroIds)
    {
        // Returns the first non-zero ID among the first five entries, or 0 if there is none. The
        // list must hold at least five entries.
        for (int i = 0; i < 5; i++)
        {
            if (HeroIds[i] != 0)
            {
                return HeroIds[i];
            }
        }
        return 0;
    }
}
