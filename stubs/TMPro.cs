// Stand-in for TextMesh Pro (namespace TMPro): the 3D text component the level box shows its goal
// number with. Written from the callers in src/ only; it holds the text and draws nothing.
using UnityEngine;

namespace TMPro
{
    public class TextMeshPro : MonoBehaviour
    {
        /// <summary>
        /// The shown text.
        /// </summary>
        public string text;
    }
}
