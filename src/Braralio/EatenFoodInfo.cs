/*
 * Count of how many times one food id was fed.
 */
namespace Braralio
{
    [System.Serializable]
    public class EatenFoodInfo : IDataForFind<string>
    {
        public string foodId;
        public int feedCount;

        public string key { get { return foodId; } }
    }
}
