using UnityEngine;
using UnityEngine.UI;

namespace Braralio
{
    /// <summary>
    /// Put on a popup so the back key closes it. The overlay polls it each frame: once shown it waits one frame in
    /// Watting to be stacked, stays Push while shown, and turns Pop when hidden so the overlay drops it.
    /// </summary>
    public class BackButton : MonoBehaviour
    {
        private BackButtonState m_state = BackButtonState.None;

        public BackButtonState state { get { return m_state; } }

        public void UpdateByRoot()
        {
            var isShown = gameObject.activeInHierarchy;
            switch (m_state)
            {
                case BackButtonState.None:
                case BackButtonState.Pop:
                    m_state = isShown ? BackButtonState.Watting : BackButtonState.None;
                    break;
                default:
                    m_state = isShown ? BackButtonState.Push : BackButtonState.Pop;
                    break;
            }
        }

        /// <summary>
        /// The back key presses the button beside this one, or hides the popup when there is none.
        /// </summary>
        public void Pop()
        {
            m_state = BackButtonState.Pop;
            var button = GetComponent<Button>();
            if (button != null)
            {
                button.onClick.Invoke();
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
    }
}
