/*
 * One inventory entry: item id, amount, the cat id it is equipped to, and table data attached
 * through SetData.
 */
namespace Braralio
{
    [System.Serializable]
    public class ItemSlotInfo : IDataForFind<string>
    {
        public string id;
        public int amount;

        /// <summary>
        /// Empty means not equipped, which never matches a cat id in InvenInfo.GetEquipz.
        /// </summary>
        public string equipCatId = string.Empty;

        public ItemData data { get; private set; }

        public string key { get { return id; } }

        public void SetData(ItemData data)
        {
            this.data = data;
        }
    }
}
