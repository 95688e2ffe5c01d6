/*
 * Holds a wait duration and the gauge value that goes with it.
 */
using UnityEngine;

namespace Braralio {
	public class LoadingDelay
	{
    public float duration;
    public float guageVal;
    public LoadingDelay(float duration, float guageVal) {
      this.duration = duration;
      this.guageVal = guageVal;
    }
	}
}
