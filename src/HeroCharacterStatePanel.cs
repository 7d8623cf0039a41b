/*
 * Keeps a personality panel and its button hidden at start, then shows the panel only while the
 * button is pressed. On a press it fills the panel with values copied from the property and
 * achievement panels.
 */
using UnityEngine;
using GameLogic;
using UnityEngine.UI;

/// <summary>
/// 服装武将面板操作类
/// </summary>
class HeroCharacterStatePanel : MonoBehaviour
{
    /// <summary>
    /// 性格请按钮
    /// </summary>
    public GameObject CharacterStateBtn;
    /// <summary>
    /// 性格面板
    /// </summary>
    public GameObject CharacterState;
    /// <summary>
    /// 性格值
    /// </summary>
    public Text[] ValueCharacters;
    /// <summary>
    /// 技能值
    /// </summary>
    public Text[] ValueSkills;
    /// <summary>
    /// 描述
    /// </summary>
    public Text Des;
    /// <summary>
    /// 武将面板操作类
    /// </summary>
    public HeroAchievePanel heroAchievePanel;
    public HeroPropertyPanel heroPropertyPanel;
    /// <summary>
    /// UI脚本加载
    /// </summary>
    void Start()
    {
        CharacterStateBtn.SetActive(false);
        CharacterState.SetActive(false);
        // The listener passes the press state as a bool, and the panel's visibility follows it, so
        // the panel shows on a press and hides on a release.
        EventTriggerListener.Get(CharacterStateBtn).onPress = CharacterStateClick;
    }
    /// <summary>
    /// 点击事件
    /// </summary>
    /// <param name="go"></param>
    /// <param name="isClick"></param>
    void CharacterStateClick(GameObject go, bool isClick)
    {
        // GetComponent is called on the serialized references themselves, so it returns that
        // component type from the same objects.
        var heroAchievePanel = this.heroAchievePanel.GetComponent<HeroAchievePanel>();
        var heroPropertyPanel = this.heroPropertyPanel.GetComponent<HeroPropertyPanel>();
        CharacterState.SetActive(isClick);
        if (isClick)
        {
            // Both loops are bounded by this panel's arrays, so the source Values arrays must be
            // at least as long or indexing throws; for example, 4 character texts read Values[0]
            // through Values[3].
            for (int i = 0; i < ValueCharacters.Length; i++)
            {
                ValueCharacters[i].text = heroPropertyPanel.Values[i];
            }
            for (int j = 0; j < ValueSkills.Length; j++)
            {
                ValueSkills[j].text = heroAchievePanel.Values[j].text;
            }
            Des.text = heroPropertyPanel.Des.text;
        }
    }
}
