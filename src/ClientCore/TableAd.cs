/*
 * Holds one row of the ad settings table. MapData reads the row index as id and then each field in
 * sequence, so the Parse calls must stay in the table's column order.
 */
using UnityEngine;

namespace ClientCore
{
    public class TableAd : TableInterface
    {
        public int id { get; private set; }
        public int adType;
        public string adNote;
        public string adUnit;
        public string iosAdUnit;
        public int maxCount;
        public string cdGroup;
        public int cdTime;
        public int adLevel;

        public override void MapData(ISerializer s)
        {
            id = MapIndex(s);

            s.Parse(ref adType);
            s.Parse(ref adNote);
            s.Parse(ref adUnit);
            s.Parse(ref iosAdUnit);
            s.Parse(ref maxCount);
            s.Parse(ref cdGroup);
            s.Parse(ref cdTime);
            s.Parse(ref adLevel);
        }
    }
}
