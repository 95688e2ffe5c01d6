/*
 * Loading screen that shows a title image for the current locale and a fill gauge for progress.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Braralio
{
    public class LoadingCanvas : MonoBehaviour, MonoBehaviourInterface.IAwake
    {
        [SerializeField]
        private Image m_loadingGauge;
        [SerializeField]
        private Image m_title;

        /// <summary>
        /// Finds the gauge by child path when the component is reset in the editor; the title image
        /// must be assigned by hand.
        /// </summary>
        public void Reset()
        {
            m_loadingGauge = this.FindComponent<Image>("LoadingBar/LoadingBar_Gauge");
        }

        public void Awake()
        {
            // Title sprite path is "Locale/Title" joined with the locale's name from
            // ConstValue.localeTitle.
            var titleName = ConstValue.localeTitle.GetVal(Global.config.localeType);
            var titleSprite = Resources.Load<Sprite>(PathUtility.Bind("Locale/Title", titleName));
            m_title.sprite = titleSprite;
        }

        public void SetGuage(float rate)
        {
            m_loadingGauge.fillAmount = rate;
        }
    }
}
