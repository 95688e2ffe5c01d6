using UnityEngine;
using UnityEngine.UI;

namespace Braralio
{
    /// <summary>
    /// Plays the AudioSource beside it when its object is shown (Open) or its button is clicked (Click), and only
    /// while sound effects are on in the config.
    /// </summary>
    public class SfxComponent : MonoBehaviour, MonoBehaviourInterface.IAwake
    {
        [SerializeField]
        private SfxTriggerType m_triggerType = SfxTriggerType.Open;

        private bool m_isShown;

        public void Awake()
        {
            var button = GetComponent<Button>();
            if (m_triggerType == SfxTriggerType.Click && button != null)
            {
                button.onClick.AddListener(Play);
            }
        }

        /// <summary>
        /// Called each frame by the root that holds it.
        /// </summary>
        public void UpdateByRoot()
        {
            var isShown = gameObject.activeInHierarchy;
            if (m_triggerType == SfxTriggerType.Open && isShown && m_isShown == false)
            {
                Play();
            }
            m_isShown = isShown;
        }

        public void Play()
        {
            if (Global.config.useSfx == false)
            {
                return;
            }
            var source = GetComponent<AudioSource>();
            if (source != null)
            {
                source.Play();
            }
        }
    }
}
