/*
 * Quits the application when the confirm_quit toggle is switched on; switching it off does
 * nothing.
 */
using System;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Events;
using Global;
using StringPref = Global.StringPref;

namespace Braralio{
    [Serializable]
    public class PanelQuit : PanelBase
    {
        [SerializeField][Widget("confirm_quit")    ] Toggle btnQuit;

        protected override void OnStart()
        {
            btnQuit.onValueChanged.AddListener((val) =>
            {
                if (val)
                {
                    Application.Quit();
                }
            });
        }
    }
}
