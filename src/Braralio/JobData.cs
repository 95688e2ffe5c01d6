/*
 * Serializable job record keyed by int id, holding appearPower, icon, display name, gold reward,
 * duration and the hearts it needs.
 */
using System;
using UnityEngine;

namespace Braralio {
  [Serializable]
  public class JobData : IDataForFind<int> {
    [SerializeField]
    public int id;
    [SerializeField]
    public int appearPower;

    [SerializeField]
    public string icon;
    [SerializeField]
    public string jobName;
    [SerializeField]
    public int goldReward;

    [SerializeField]
    public int duration;
    [SerializeField]
    public int needHeart;

    public int key { get { return id; } }
  }
}
