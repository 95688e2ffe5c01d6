/*
 * Pairs an item's table data with an integer result argument.
 */
namespace Braralio
{
    public class PocketInfo
    {
        public ItemData itemData;
        public int resultArg;

        public PocketInfo() { }

        public PocketInfo(ItemData itemData, int resultArg)
        {
            this.itemData = itemData;
            this.resultArg = resultArg;
        }
    }
}
