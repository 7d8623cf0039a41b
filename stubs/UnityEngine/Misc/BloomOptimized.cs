// Stand-in for UnityStandardAssets.ImageEffects.BloomOptimized: Unity's standard-assets camera bloom effect.
// No rendering here; the component only carries its settings and its enabled state.

namespace UnityStandardAssets.ImageEffects
{
    public class BloomOptimized : UnityEngine.MonoBehaviour
    {
        public enum Resolution
        {
            Low = 0,
            High = 1,
        }

        public enum BlurType
        {
            Standard = 0,
            Sgx = 1,
        }

        public float threshold = 0.25f;
        public float intensity = 0.75f;
        public float blurSize = 1.0f;
        public Resolution resolution = Resolution.Low;
        public int blurIterations = 1;
        public BlurType blurType = BlurType.Standard;
    }
}
