// Stand-in for LostPolygon's Swift Shadows (LostPolygon.SwiftShadows.SwiftShadow): a cheap projected blob
// shadow under a character. Nothing is drawn; the component is turned on and off with its object.
using UnityEngine;

namespace LostPolygon.SwiftShadows
{
    public class SwiftShadow : MonoBehaviour
    {
        public float ShadowSize = 1f;
        public Color ColorTint = new Color(0f, 0f, 0f, 0.5f);
        public float ProjectionDistance = 1000f;
    }
}
