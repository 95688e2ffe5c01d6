/*
 * Serializable behaviour state of a cat: the current state type, timers in seconds for sick, event
 * and normal states, an event id, and a position seed.
 */
using UnityEngine;

namespace Braralio
{
    [System.Serializable]
    public class CatStateInfo
    {
        [SerializeField]
        public int posRandomSeed;

        [SerializeField]
        public int sickStateNextSec;

        [SerializeField]
        public int eventId;

        [SerializeField]
        public int eventStateNextSec;

        [SerializeField]
        public int normalStateNextSec;

        [SerializeField]
        private CatStateType m_type = CatStateType.Idle;

        /// <summary>
        /// Every assignment rerolls posRandomSeed to 0–99, even when the same type is set again.
        /// </summary>
        public CatStateType type
        {
            get { return m_type; }
            set
            {
                posRandomSeed = Random.Range(0, 100);
                m_type = value;
            }
        }

        /// <summary>
        /// Only Walk and Talk count as event states.
        /// </summary>
        public bool isEvent
        {
            get
            {
                switch (m_type)
                {
                    case CatStateType.Walk:
                    case CatStateType.Talk:
                        return true;
                    default:
                        return false;
                }
            }
        }
    }
}
