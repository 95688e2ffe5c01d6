using UnityEngine;

namespace Braralio
{
    /// <summary>
    /// Sits beside Loader, which keeps it disabled until loading ends; from then on it drives the model, the queued
    /// messages and the view once a frame, in that order.
    /// </summary>
    public class App : MonoBehaviour, MonoBehaviourInterface.IUpdate
    {
        public void Update()
        {
            Global.model.Update();
            Global.message.Update();
            Global.view.Update();
        }
    }
}
