/*
 * Serializable job entry holding id and start time; its table data is looked up by id.
 */
namespace Braralio
{
    [System.Serializable]
    public class JobInfo : IDataForFind<int>
    {
        public int id;
        public int startSec;

        /// <summary>
        /// Leaves data null until RefreshData is called.
        /// </summary>
        protected JobInfo() { }

        public JobInfo(int id)
        {
            this.id = id;
            RefreshData();
        }

        public JobData data { get; private set; }

        /// <summary>
        /// Must be called again after loading, since data is not a saved field.
        /// </summary>
        public void RefreshData()
        {
            this.data = Global.data.job.First(this.id);
        }

        public int key { get { return id; } }
    }
}
