/*
 * Keeps one on-screen debug log: the last instance to run Awake becomes the static target, and
 * each static Log call appends a line to its text and also writes to the Unity console.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Braralio
{
    public class DebugOverlay : MonoBehaviour, MonoBehaviourInterface.IAwake
    {
        /// <summary>
        /// Null until some instance's Awake runs, so Log must not be called before that.
        /// </summary>
        static DebugOverlay g_inst = null;

        [SerializeField] private GameObject m_logObj;
        [SerializeField] private UnityEngine.UI.Text m_logText;
        string m_log = string.Empty;

        public void Awake()
        {
            g_inst = this;
        }

        public static void Log(Exception e)
        {
            g_inst.AddLog(e.ToString());
            Debug.LogException(e);
        }

        public static void Log(string log)
        {
            g_inst.AddLog(log);
            Debug.Log(log);
        }

        void AddLog(string log)
        {
            m_logObj.SetActive(true);
            // The whole history is kept and rewritten into the text on every call.
            this.m_log += log + '\n';
            this.m_logText.text = this.m_log;
        }
    }
}
