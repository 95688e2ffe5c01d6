/*
 * Base for confirmation popups that take one argument of type T. DoConfirm stores the argument,
 * lets the subclass fill its widgets in OnOpen, then opens the panel. A confirm click runs
 * OnClick, then closes the panel unless isClickForEnd returns false.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Braralio
{
    [Serializable]
    public abstract class RoomConfirmBase<T> : PanelBase
    {
        [SerializeField][Widget] Button confirmBtn;
        protected abstract void OnClick();
        protected abstract void OnOpen();
        T m_arg = default(T);

        public T arg { get { return m_arg; } }

        protected override void OnStart()
        {
            // With no bound button, a Button is added to the panel's own GameObject, so a click
            // anywhere on it confirms.
            if (confirmBtn == null)
            {
                if (gameObject == null)
                {
                    throw new Exception(GetType().ToString());
                }
                confirmBtn = gameObject.AddComponent<Button>();
            }

            confirmBtn.onClick.AddListener(() =>
            {
                OnClick();
                if (isClickForEnd)
                {
                    Close();
                }
            });
        }

        protected virtual bool isClickForEnd { get { return true; } }
        public void DoConfirm(T arg)
        {
            // The argument must be stored before OnOpen, because subclasses read it through arg.
            m_arg = arg;
            OnOpen();
            Open();
        }
    }
}
