// Stand-in for the Standard Assets noise-and-scratches image effect (a renderer effect): plain data, draws nothing.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class NoiseAndScratches : MonoBehaviour
    {
        public float grainIntensityMin;
        public float grainIntensityMax;
    }
}
