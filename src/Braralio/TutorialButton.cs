using UnityEngine;
using UnityEngine.UI;

namespace Braralio
{
    /// <summary>
    /// A tutorial hint that hides once its tutorial is finished or tutorials are skipped; tapping its button
    /// finishes the tutorial.
    /// </summary>
    public class TutorialButton : MonoBehaviour, MonoBehaviourInterface.IAwake
    {
        public string tutorial;

        public void Awake()
        {
            var button = GetComponent<Button>();
            if (button != null)
            {
                button.onClick.AddListener(OnClick);
            }
        }

        private void OnClick()
        {
            Global.model.FinishTutorial(tutorial);
            Refresh();
        }

        public void Refresh()
        {
            var isCleared = Global.config.skipTutorial || Global.account.hall.tutorialClearz.Contains(tutorial);
            gameObject.SetActive(isCleared == false);
        }
    }
}
