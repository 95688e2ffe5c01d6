/*
 * Serializable record of a cat's preferences: favourite and least-liked food, favourite equipment,
 * best and worst friend ids, and a hobby index.
 */
using UnityEngine;

namespace Braralio
{
    [System.Serializable]
    public class CatFavoriteInfo
    {
        [SerializeField]
        public string bestFoodId;
        [SerializeField]
        public string worstFoodId;
        [SerializeField]
        public string bestEquipId;
        [SerializeField]
        public string bestFriendId;
        [SerializeField]
        public string worstFriendId;

        [SerializeField]
        public int hobbyIndex;
    }
}
