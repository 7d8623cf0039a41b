/*
 * Serializable pair of a state name and its probability, editable in the Unity inspector.
 */
using System;
using UnityEngine;

[Serializable]
public class CSNextStateData
{
    [SerializeField]
    public string m_sStateName;
    [SerializeField]
    public float m_fProbability;
}
