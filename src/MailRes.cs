/*
 * Mail resource widget; Init takes a resource type and amount.
 */
using UnityEngine;

public class MailRes : MonoBehaviour 
{
    public void Init(int resType, int resNum)
    {
    }
}
