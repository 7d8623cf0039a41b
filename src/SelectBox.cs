/*
 * Component that only carries an integer index, m_Index, for its object.
 */
using UnityEngine;

public class SelectBox : MonoBehaviour
{
    public int m_Index;
}
