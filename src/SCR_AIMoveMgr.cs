/*
 * Has empty Start and Update, so attaching it adds no behaviour.
 */
using UnityEngine;

public class SCR_AIMoveMgr : MonoBehaviour
{
    void Start()
    {
        
    }
    void Update()
    {
        
    }
}
