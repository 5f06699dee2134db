// Stands in for UnityStandardAssets.ImageEffects.Blur: a camera image effect; here a placeholder that keeps its settings and draws nothing.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class Blur : MonoBehaviour
    {
        public int iterations = 3;
        public Shader blurShader;
    }
}
