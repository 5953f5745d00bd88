/*
 * Holds one in-app purchase row; MapData reads the row index, then the Google Play id, the Apple
 * id, the product type and the price in that fixed order, which has to match the serialized data.
 */
using UnityEngine.Purchasing;
 
public class IAPItem
{
    public string productId;
    public string idGooglePlayStore;
    public string idAppleStore;
    public ProductType productType;
    public string price;
    
}

namespace ClientCore
{
    public class TableIAP : TableInterface
    {
        public int m_ID;                     //ID
        public string idGooglePlayStore;
        public string idAppleStore;
        public UnityEngine.Purchasing.ProductType productType;
        public string price;


        public TableIAP()
        {
        }

        public override void MapData(ISerializer s)
        {

            //Id
            m_ID =  MapIndex(s);
            s.Parse(ref idGooglePlayStore);
            s.Parse(ref idAppleStore);
            int temp  = 0 ;
            
            s.Parse(ref temp);
            // The type is stored as an int and cast to ProductType with no range check.
            productType = (ProductType) temp;
            s.Parse( ref price );
        }
    }
}
