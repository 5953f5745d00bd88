/*
 * On Start, applies one sorting layer and order either to a Canvas on this object or to every
 * Renderer on it and its children. If no Canvas exists, one is added, and overrideSorting is set
 * so the canvas sorts apart from its parent canvas. It runs once, so later field changes take no
 * effect.
 */
using UnityEngine;


namespace QuabeTec
{
    public class SetSortingLayer : MonoBehaviour
    {
        public int sortingOrder;
        public string sortingLayerName;
        public bool isUGUI;
        // Use this for initialization
        void Start()
        {
            if (isUGUI)
            {
                Canvas cas = GetComponent<Canvas>();
                if (cas == null)
                {
                    cas = gameObject.AddComponent<Canvas>();
                }
                //设置自定义
                cas.overrideSorting = true;
                cas.sortingLayerName = sortingLayerName;
                cas.sortingOrder = sortingOrder;
            }
            else
            {
                Renderer[] renders = GetComponentsInChildren<Renderer>();
                foreach (var item in renders)
                {
                    item.sortingLayerName = sortingLayerName;
                    item.sortingOrder = sortingOrder;
                }
            }

        }
    }
}
