/*
 * Serializable list of the player's jobs.
 */
namespace Braralio
{
    [System.Serializable]
    public class OfficeInfo
    {
        public JobInfo[] jobz = new JobInfo[0];
    }
}
