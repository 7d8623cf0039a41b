/*
 * Draws one award slot from an award id. Init stores the id and jia and draws at once, while
 * RefreshItem stores them and draws after 0.6 s. Draw builds the award data and writes every
 * resource entry and then every item entry into the single bag item, so the last entry written is
 * what stays shown. Each draw also schedules RefreshJia 0.6 s later.
 */
using UnityEngine;

public class MinXinItem : MonoBehaviour
{
    public BagItem      m_BagItem;
    private int         m_AwardId;
    private int         m_Jia;

    void Awake()
    {
    }

    public void Init(int awardId, int jia)
    {
        m_AwardId                                       = awardId;
        m_Jia                                           = jia;

        Draw();
    }

    private void Draw()
    {
        AwardData award                                 = new AwardData(m_AwardId.ToString(), false);
        if (award != null)
        {
            //Resources
            foreach (var value in award.m_ResDic)
            {
                // Resources use the big icon with the count, the tween and the green point all
                // hidden.
                m_BagItem.SetItemInfo((ResType)value.Key, RoleResData.GetBigIcon((ResType)value.Key), "0");
                m_BagItem.ShowNum(false);
                m_BagItem.ShowTween(false);
                m_BagItem.greenPoint.gameObject.SetActive(false);
                gameObject.SetActive(true);
            }

            //ItemData
            foreach (var item in award.m_ItemDic)
            {
                //the bag
                var idx                                 = item.Value.Key;
                // Items are looked up as local item info by the entry value's Key.
                ItemInfo itemInfo                       = ItemData.GetLocalItemInfo(idx);
                m_BagItem.Info                          = itemInfo;

                m_BagItem.SetInfo(itemInfo.iListID, itemInfo.sIcon, itemInfo.sIconBg, itemInfo.iQuality, 0,
                    itemInfo.iFormatIndex);
                m_BagItem.ShowTween(false);
                m_BagItem.GpCtrl();
                gameObject.SetActive(true);
            }
        }

        ShowItem();
    }

    public void RefreshItem(int awardId, int jia)
    {
        m_AwardId                                       = awardId;
        m_Jia                                           = jia;
        // Each call schedules its own Draw, so two calls within 0.6 s draw twice, both using the
        // latest stored id.
        Invoke("Draw", 0.6f);
    }

    private void ShowItem()
    {
        Invoke("RefreshJia", 0.6f);
    }

    private void RefreshJia()
    {
    }
}
