/*
 * Bundles a level, an item ID and a HeroEquipPanel open type; New sets all three.
 */
using UnityEngine;

public class SynRectInfo
{
    public int RectLevel;
    public int ItemId;
    public HeroEquipPanel.openType OpenType;
    public static SynRectInfo New(int rectLevel, int itemId,HeroEquipPanel.openType  openType)
    {
        return new SynRectInfo() { RectLevel = rectLevel, ItemId = itemId, OpenType = openType };
    }
}
