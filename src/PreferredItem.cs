/*
 * Data holder linking a preferred-list row to its bag item view.
 */
using UnityEngine;

public class PreferredItem : MonoBehaviour {
    public BagItem bagItem;
}
