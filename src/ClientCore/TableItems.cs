/*
 * Item row: MapData takes the id from MapIndex, then the item and effect names, an int array
 * m_UnlockContent, the buy price, and the picture and m_ModleName strings.
 */
using SuperMemo;
using UnityEngine;

namespace ClientCore
{
    public class TableItems : TableInterface
    {
        public int m_ID;
        public string m_ItemName;
        public string m_EffectName;
        public int[] m_UnlockContent;
        public int m_BuyPrice;
        public string m_PictureName;
        public string m_ModleName;


        public TableItems()
		{
		}

		public override void MapData(ISerializer s)
		{
			m_ID = MapIndex(s);
			s.Parse(ref m_ItemName);
			s.Parse(ref m_EffectName);
			// Because this is an int[] field, the array overload of Parse reads this column.
			s.Parse(ref m_UnlockContent);
            s.Parse(ref m_BuyPrice);
            s.Parse(ref m_PictureName);
            s.Parse(ref m_ModleName);
		}
    }
}
