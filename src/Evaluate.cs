using UnityEngine;

/// <summary>
/// 评价: the store-rating prompt of the game's entry object (ApplicationEntry adds it).
/// Nothing in the game asks for a rating, so it has nothing to do.
/// </summary>
public class Evaluate : MonoBehaviour
{
}
