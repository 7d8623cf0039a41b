/*
 * Groups an array of PostItem slots into one component.
 */
using UnityEngine;

public class PostRect : MonoBehaviour {
    public PostItem[] postItems;
}
