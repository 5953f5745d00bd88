/*
 * Equality of UILayer keys without boxing, for UIManager's layer dictionary.
 */
using System.Collections.Generic;

namespace ClientCore
{
    public class UILayerCompare : IEqualityComparer<UILayer>
    {
        public bool Equals(UILayer x, UILayer y)
        {
            return x == y;
        }

        public int GetHashCode(UILayer layer)
        {
            return (int)layer;
        }
    }
}
