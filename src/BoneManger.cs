/*
 * Holds scene references to a model's chest, arm and leg objects.
 */
using GameLogic;
using UnityEngine;

public class BoneManger : MonoBehaviour
{
    public GameObject Chest;
    public GameObject LeftArm;
    public GameObject RightArm;
    public GameObject LeftLeg;
    public GameObject RightLeg;
}
