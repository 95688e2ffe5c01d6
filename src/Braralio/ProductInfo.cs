/*
 * Shop product entry with a sold-out flag. Its product data and the item data behind it are looked
 * up by id.
 */
namespace Braralio
{
    [System.Serializable]
    public class ProductInfo : IDataForFind<string>
    {
        public string id;        
        public bool isSoldOut;

        public ProductData data { get; private set; }
        public ItemData itemData { get; private set; }

        /// <summary>
        /// Order matters: the item lookup reads data.itemId, so product data has to be resolved
        /// first.
        /// </summary>
        public void RefreshData()
        {
            data = Global.data.product.First(id);
            itemData = Global.data.item.First(data.itemId);
        }

        public string key { get { return id; } }
    }
}
