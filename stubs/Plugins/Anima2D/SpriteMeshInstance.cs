// Stand-in for Anima2D's SpriteMeshInstance (a skinned sprite mesh renderer): a plain component keeping its
// colour and sorting values; nothing is drawn.
using UnityEngine;

namespace Anima2D
{
    public class SpriteMeshInstance : MonoBehaviour
    {
        [SerializeField]
        private Color m_Color = Color.white;
        [SerializeField]
        private int m_SortingOrder;

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public int sortingOrder
        {
            get { return m_SortingOrder; }
            set { m_SortingOrder = value; }
        }
    }
}
