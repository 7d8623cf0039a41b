/*
 * Holds a static age-reminder state and maps it to a multiplier, fPercent, for income.
 */
using UnityEngine;

/// <summary>
/// 适龄提醒接口
/// </summary>
public class AntiAddiction : MonoBehaviour {

    public static int State;

    public static bool bShow;

    void Awake() {
    }

    void OnDestroy() {
    }

    public static float fPercent = 1f;      //计算收益辅助值

    static public void ChangeState(int state) {
        State = state;
        _changeState();
    }

    #region private

    /// <summary>
    /// State 1 gives 1, state 2 gives 0.5, state 3 gives 0; any other value leaves fPercent at its
    /// previous value though State changes.
    /// </summary>
    static private void _changeState() {
        switch (State) {
            case 1:
                fPercent = 1f;
                break;
            case 2:
                fPercent = 0.5f;
                break;
            case 3:
                fPercent = 0;
                break;
            default:
                break;
        }
    }

    #endregion
}
