namespace Braralio
{
    /// <summary>
    /// Progress of one achievement; data is attached after loading and is not saved.
    /// </summary>
    [System.Serializable]
    public class AchieveInfo : IDataForFind<int>
    {
        public int id;
        public int ammount;
        public bool isEnd;

        public AchieveData data { get; private set; }

        public int key { get { return id; } }

        public void SetData(AchieveData data)
        {
            this.data = data;
        }
    }
}
