/*
 * Serializable player-wide progress: achievements, tutorials cleared, and player name.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Braralio
{
    [System.Serializable]
    public class HallInfo
    {
        public AchieveInfo[] achievez = new AchieveInfo[0];

        public List<string> tutorialClearz = new List<string>();

        public string playerName = string.Empty;

        /// <summary>
        /// An achievement id not found in the array logs the id and reports not ended.
        /// </summary>
        public bool IsEnd(int achieveId)
        {
            var targetAchieve = achievez.First(achieveId);
            if (targetAchieve == null)
            {
                Debug.Log(achieveId);
                return false;
            }
            return targetAchieve.isEnd;
        }
    }
}
