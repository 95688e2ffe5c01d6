/*
 * Serializable list of all cats and the last refresh time in seconds.
 */
using System.Linq;
using UnityEngine;

namespace Braralio
{
    [System.Serializable]
    public class HouseInfo
    {
        public CatInfo[] braralio = new CatInfo[0];

        public int lastRefreshSec;

        /// <summary>
        /// Returns a new array of only the cats whose level is above 0.
        /// </summary>
        public CatInfo[] GetLiveBraralio()
        {
            return braralio.Where(e => { return e.isActive; }).ToArray();
        }
    }
}
