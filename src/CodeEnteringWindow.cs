/*
 * Shows the email a confirmation code was sent to and raises events for cancel and for a submitted
 * code. A submitted code travels on as a number, and a submit that is already loading blocks
 * further submits. ResetContent clears the email and the loading flag whenever the window opens
 * from closed.
 */
using System;
using UnityEngine;

namespace BackOfficeSDK
{
    internal class CodeEnteringWindow : BaseWindow, ICodeEnteringWindow
    {
        [SerializeField]
        private string _email;

        [SerializeField]
        private bool _codeSubmitLoading;

        public event Action CancelButtonClickEvent;
        public event Action<uint> SubmitCodeButtonClickEvent;

        public void UpdateEmail(string email)
        {
            _email = email;
        }

        public void StartCodeSubmitLoading()
        {
            _codeSubmitLoading = true;
        }

        public void FinishCodeSubmitLoading()
        {
            _codeSubmitLoading = false;
        }

        public void OnCancelButtonClick()
        {
            CancelButtonClickEvent?.Invoke();
        }

        /// <summary>
        /// The code as typed; one that is not a number is not submitted.
        /// </summary>
        public void OnSubmitCodeButtonClick(string code)
        {
            uint value;
            // While a submit is loading, extra clicks are dropped. "0123" goes through as 123,
            // while "-1", "12a" or null fail to parse and are not sent.
            if (!_codeSubmitLoading && uint.TryParse(code, out value))
            {
                SubmitCodeButtonClickEvent?.Invoke(value);
            }
        }

        protected override void ResetContent()
        {
            _email = null;
            _codeSubmitLoading = false;
        }
    }
}
