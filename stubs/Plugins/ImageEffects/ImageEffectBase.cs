// Stand-in for Unity Standard Assets image effects (UnityStandardAssets.ImageEffects): base of a shader-driven effect.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class ImageEffectBase : MonoBehaviour
    {
        public Shader shader;
        Material m_Material;

        /// <summary>The material made once from shader.</summary>
        protected Material material
        {
            get
            {
                if (m_Material == null) m_Material = new Material(shader);
                return m_Material;
            }
        }
    }
}
