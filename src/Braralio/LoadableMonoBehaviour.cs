/*
 * Base behaviour that caches the Canvas on its own GameObject when it awakes.
 */
using UnityEngine;

namespace Braralio
{
    public abstract class LoadableMonoBehaviour : MonoBehaviour
    {
        public Canvas canvas { get; private set; }

        public void Awake()
        {
            canvas = GetComponent<Canvas>();
        }
    }
}
