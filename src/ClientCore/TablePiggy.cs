/*
 * Savings-jar row: an id from MapIndex, two int money amounts, then m_Price, which is a float, so
 * Parse's float overload reads it.
 */
using SuperMemo;
using UnityEngine;

namespace ClientCore
{
    public class TablePiggy : TableInterface
    {
        public int id { get; private set; }
        public int m_StartMoney;
        public int m_MaxMoney;
        public float m_Price;

        public override void MapData(ISerializer s)
        {
            id = MapIndex(s);
            s.Parse(ref m_StartMoney);
            s.Parse(ref m_MaxMoney);
            s.Parse(ref m_Price);
        }
    }
}
