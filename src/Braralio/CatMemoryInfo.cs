/*
 * Serializable memo state for one cat: current memo state, memo id, next-memo time in seconds, and
 * ids of memos already read.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Braralio
{
    [System.Serializable]
    public class CatMemoryInfo
    {
        [SerializeField]
        public CatMemoryState state;

        [SerializeField]
        public int memoId;

        [SerializeField]
        public int memoNextSec;

        [SerializeField]
        public List<int> readMemoz = new List<int>();
    }
}
