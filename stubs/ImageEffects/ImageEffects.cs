// Stand-in of the standard image effects (UnityStandardAssets.ImageEffects): plain components that draw nothing.
namespace UnityStandardAssets.ImageEffects
{
    public class Bloom : UnityEngine.MonoBehaviour
    {
        public float bloomIntensity;
    }

    public class BloomOptimized : UnityEngine.MonoBehaviour { }
    public class BlurOptimized : UnityEngine.MonoBehaviour { }
    public class Grayscale : UnityEngine.MonoBehaviour { }
    public class NoiseAndGrain : UnityEngine.MonoBehaviour { }
    public class VignetteAndChromaticAberration : UnityEngine.MonoBehaviour { }
}
