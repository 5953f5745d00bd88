/*
 * Tiered price row: MapData sets the id through MapIndex, then reads the four int price fields in
 * their declaration order.
 */
using SuperMemo;
using UnityEngine;

namespace ClientCore
{
    public class TableBuyStepPrice : TableInterface
    {
        /// <summary>
        /// The setter is private, so after construction only MapData assigns the id.
        /// </summary>
        public int id { get; private set; }

        public int saleOffPrice;
        public int saleOffPercent;
        public int maxPrice;
        public int minPrice;

        public override void MapData(ISerializer s)
        {
            id = MapIndex(s);
            s.Parse(ref saleOffPrice);
            s.Parse(ref saleOffPercent);
            s.Parse(ref maxPrice);
            s.Parse(ref minPrice);
        }
    }
}
