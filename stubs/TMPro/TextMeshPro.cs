// Stand-in for TextMesh Pro's TextMeshPro: a component that holds its text; nothing is rendered.
using UnityEngine;

namespace TMPro
{
    public class TextMeshPro : MonoBehaviour
    {
        public string text;
    }
}
