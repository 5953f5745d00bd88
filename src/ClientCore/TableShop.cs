/*
 * Shop product row: MapData takes the id from MapIndex, then reads four strings, the product and
 * sale type codes, four ints and the chair image string, following the declaration order.
 */
using SuperMemo;
using UnityEngine;

namespace ClientCore
{
    public class TableShop : TableInterface
    {
        public int m_ID;
        public string m_Name;
        public string m_ProductIntroduction;
        public string m_ProductThumbnail;
        public string m_ProductImage;

        // ProductType 
        // 0 : GemsCellWall ( 宝石收集墙 )
        // 1 : ChairReplace ( 椅子替换 )
        // 2 : ChairCleaning ( 椅子清洁 )
        // 3 : VIP
        // 4 : ProLevel ( 餐厅级别提升 )
        // 5 : AddMiqilin ( 米其林卡 )
        public int m_ProductType;

        // SaleType 
        // 0 : 非活动礼包
        // 1 : 限时活动礼包
        public int m_SaleType;
        /// <summary>
        /// Stored as an int, while the price in TablePiggy is a float, so the two are read by
        /// different Parse overloads.
        /// </summary>
        public int m_Price;
        public int m_AddMiqilin;
        public int m_ProductLockedLevel;
        public int m_LockRestaurant;
        public string m_ChairImage;

        public TableShop(){ }
        public override void MapData(ISerializer s)
        {
            // The parse order mirrors the declaration order here, so a new field needs its Parse
            // call at the matching position as well as its declaration.
            m_ID = MapIndex(s);
            s.Parse(ref m_Name);
            s.Parse(ref m_ProductIntroduction);
            s.Parse(ref m_ProductThumbnail);
            s.Parse(ref m_ProductImage);
            s.Parse(ref m_ProductType);
            s.Parse(ref m_SaleType);
            s.Parse(ref m_Price);
            s.Parse(ref m_AddMiqilin);
            s.Parse(ref m_ProductLockedLevel);
            s.Parse(ref m_LockRestaurant);
            s.Parse(ref m_ChairImage);
        }
    }
}
