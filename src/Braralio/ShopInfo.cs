/*
 * Serializable shop state: refresh time, kept index, current products and one-time purchases
 * already bought.
 */
using System.Collections.Generic;

namespace Braralio
{
    [System.Serializable]
    public class ShopInfo
    {
        public int lastRefreshSec;

        public int keepIndex = -1;
        public ProductInfo[] productz;        
        public List<string> buyOnceProductz = new List<string>();

        /// <summary>
        /// Returns the common table's array itself, not a copy.
        /// </summary>
        public PurchaseData[] GetLoopPurchaseDataz()
        {
            return Global.data.commonTable.cashLoopPurchasez;
        }

        /// <summary>
        /// Copies the one-time purchase list and drops every entry whose productId has already been
        /// bought, leaving the table unchanged.
        /// </summary>
        public PurchaseData[] GetOncePurchaseDataz()
        {
            var onceDataz = new List<PurchaseData>(Global.data.commonTable.cashOncePurchasez);
            onceDataz.RemoveAll(t => {
                return buyOnceProductz.Contains(t.productId);
            });
            return onceDataz.ToArray();
        }
    }
}
