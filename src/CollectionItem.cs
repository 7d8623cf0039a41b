/*
 * Holds the ItemInfo record of one collection entry behind the Info property.
 */
using UnityEngine;

public class CollectionItem : MonoBehaviour
{

    private ItemInfo info;

    public ItemInfo Info
    {
        get { return info; }
        set {
            info = value;
            bool isHaveEquiped = ItemData.IsHaveInServer(info.iListID, ItemData.ItemType.Tactics);
        }
    }


}
