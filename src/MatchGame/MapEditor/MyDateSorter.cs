/*
 * Orders strings by their integer value, placing nulls before any non-null value and returning -1
 * if parsing throws. For example, "9" comes before "10" because 9 - 10 is negative, unlike ordinal
 * string order.
 */
using System.Collections;
using ClientCore;

namespace MatchGame.MapEditor {
    public class MyDateSorter : IComparer {
        public int Compare(object x, object y) {
            if (x == null && y == null)
                return 0;
            if (x == null)
                return -1;
            if (y == null)
                return 1;
            string left = (string)x;
            string right = (string)y;
            try {
                return StringUtils.StringToInt(left) - StringUtils.StringToInt(right);
            }
            catch {
                return -1;
            }
        }
    }
}
