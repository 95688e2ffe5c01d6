/*
 * Routes the platform's back input to the most recent waiting back button under this overlay, and
 * falls back to a quit hook when none is waiting. OnStart caches every BackButton component once.
 * Each OnUpdate lets each cached button update itself, appends those in the Watting state to a
 * stack and removes those in the Pop state. Escape on Android, or Escape or a right mouse release
 * on Windows, then pops the newest entry. RefreshComponent is separate: it reloads localized text
 * and images and refreshes tutorial buttons.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Braralio
{
    public class BaseOverlay : BaseRoot
    {
        /// <summary>
        /// Used as a stack: the last element is the one popped by the back input.
        /// </summary>
        private List<BackButton> m_backButtonStack = new List<BackButton>();

        private BackButton[] m_backButtonz;

        protected virtual void OnClickQuit()
        {
        }

        protected override void OnStart()
        {
            base.OnStart();
            // A snapshot array, so back buttons created after start are never updated or stacked.
            this.m_backButtonz = this.gameObject.transform.GetComponentAll<BackButton>();
        }

        public void RefreshComponent()
        {
            var texts = this.gameObject.transform.GetComponentAll<LocaleText>();
            foreach (var textView in texts)
            {
                var text = textView.GetComponent<Text>();
                text.LoadText(textView.key);
            }

            var images = this.gameObject.transform.GetComponentAll<LocaleImage>();
            foreach (var imageView in images)
            {
                var image = imageView.GetComponent<Image>();
                image.LoadImage(imageView.key);
            }

            var trutuButtonz = this.gameObject.transform.GetComponentAll<TutorialButton>();
            foreach (var button in trutuButtonz)
            {
                button.Refresh();
            }
        }

        /// <summary>
        /// The base update runs first, then the buttons update, then the stack is built and pruned,
        /// and back input is read only after that.
        /// </summary>
        protected override void OnUpdate()
        {
            base.OnUpdate();
            foreach (var button in this.m_backButtonz)
            {
                button.UpdateByRoot();
                if (button.state == BackButtonState.Watting)
                {
                    this.m_backButtonStack.Add(button);
                }
            }
            // Entries that have already reached Pop, whether by this overlay or by other means,
            // are dropped here so they are never popped twice.
            this.m_backButtonStack.RemoveAll(t => t.state == BackButtonState.Pop);
            // Platforms other than Android and Windows get no back input here.
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                {
                    if (Input.GetKeyUp(KeyCode.Escape))
                    {
                        this.PopBackButton();
                    }
                    break;
                }
                case RuntimePlatform.WindowsEditor:
                case RuntimePlatform.WindowsPlayer:
                {
                    if (Input.GetKeyUp(KeyCode.Escape) || Input.GetMouseButtonUp(1))
                    {
                        this.PopBackButton();
                    }
                    break;
                }
            }
        }

        void PopBackButton()
        {
            if (this.m_backButtonStack.Count > 0)
            {
                // The button is told to pop before it leaves the stack, so the same frame cannot
                // reach it again.
                this.m_backButtonStack[m_backButtonStack.Count - 1].Pop();
                this.m_backButtonStack.RemoveAt(m_backButtonStack.Count - 1);
            }
            else
            {
                // With an empty stack the back input means quit, and what happens is left to the
                // subclass override.
                this.OnClickQuit();
            }
        }
    }

}
