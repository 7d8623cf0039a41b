// Stand-in for LostPolygon's Swift Shadows (LostPolygon.SwiftShadows.SwiftShadow): a cheap projected blob
// shadow under a character. Nothing is drawn; the game only finds the component and turns its object on and off.
using UnityEngine;

namespace LostPolygon.SwiftShadows
{
    public class SwiftShadow : MonoBehaviour
    {
    }
}
