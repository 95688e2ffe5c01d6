/*
 * Name entry panel. The enter button passes the typed text to the callback set by SetReturnFunc,
 * and it is enabled only while the text is 1 to 16 bytes long.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
namespace Braralio
{
    [Serializable]
    public class PanelInputName : PanelBase
    {
        #region UiWidget
        [SerializeField, Widget]
        public InputField inputField;
        [SerializeField, Widget("btn_enter")]
        public Button returnBtn;
        #endregion

        Action<string> m_func = null;

        protected override void OnStart()
        {
            inputField.onValueChanged.AddListener((t) =>
            {
                // Bytes under Encoding.Default are counted, not characters; empty text gives 0 and
                // keeps the button disabled.
                var length = Encoding.Default.GetByteCount(t);
                returnBtn.interactable = 1 <= length && length <= 16;
            });

            returnBtn.onClick.AddListener(() => { m_func(inputField.text); });
            returnBtn.interactable = false;
        }

        public void SetReturnFunc(Action<string> func)
        {
            m_func = func;
        }
    }
}
