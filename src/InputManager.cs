using UnityEngine;

/// <summary>
/// 输入管理: a component of the game's entry object (ApplicationEntry.AddComponentFun adds it).
/// Taps reach the UI through the EventSystems handlers and nothing calls it, so it has nothing
/// to do.
/// </summary>
public class InputManager : MonoBehaviour
{
}
