// Stand-in for TMPro (TextMesh Pro): text components that hold their text and colour (nothing is drawn).
using UnityEngine;

namespace TMPro
{
    public abstract class TMP_Text : MonoBehaviour
    {
        [SerializeField] private string m_text = string.Empty;
        [SerializeField] private Color m_fontColor = Color.white;

        public virtual string text { get { return m_text; } set { m_text = value; } }
        public virtual Color color { get { return m_fontColor; } set { m_fontColor = value; } }
        public float alpha { get { return m_fontColor.a; } set { var c = m_fontColor; c.a = value; m_fontColor = c; } }
    }

    // The 3D (mesh renderer) variant.
    public class TextMeshPro : TMP_Text { }
}
