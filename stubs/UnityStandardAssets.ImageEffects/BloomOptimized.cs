// Stand-in for the Standard Assets bloom image effect (a renderer effect): plain data, draws nothing.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class BloomOptimized : MonoBehaviour
    {
        public float intensity;
    }
}
