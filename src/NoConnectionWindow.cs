/*
 * One flag, set by SetCancelable, decides whether close clicks raise CloseButtonClickEvent; retry
 * clicks are passed on without checks. ResetContent sets the flag back to false, so after a reset
 * close clicks are dropped until SetCancelable(true) is called again.
 */
using System;
using UnityEngine;

namespace BackOfficeSDK
{
    /// <summary>
    /// Retry is always offered; close only when the request may be given up.
    /// </summary>
    internal class NoConnectionWindow : BaseWindow, INoConnectionWindow
    {
        [SerializeField]
        private bool _cancelable;

        public event Action RetryButtonClickEvent;
        public event Action CloseButtonClickEvent;

        public void SetCancelable(bool cancelable)
        {
            _cancelable = cancelable;
        }

        public void OnRetryButtonClick()
        {
            RetryButtonClickEvent?.Invoke();
        }

        public void OnCloseButtonClick()
        {
            if (_cancelable)
            {
                CloseButtonClickEvent?.Invoke();
            }
        }

        protected override void ResetContent()
        {
            _cancelable = false;
        }
    }
}
