/*
 * Row component whose SetInfo receives six display strings for one member.
 */
using UnityEngine;
using UnityEngine.UI;

public class FamilyMemberItem : MonoBehaviour
{
    public void SetInfo( string rank , string name , string level , string attack , string prestige , string position )
    {
    }
}
