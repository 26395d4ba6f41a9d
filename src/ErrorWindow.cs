/*
 * Holds the code and message that UpdateText sets for the error screen, and passes close clicks on
 * without checks. ResetContent puts the code back to 0 and the message to null.
 */
using System;
using UnityEngine;

namespace BackOfficeSDK
{
    internal class ErrorWindow : BaseWindow, IErrorWindow
    {
        [SerializeField]
        private int _code;

        [SerializeField]
        private string _message;

        public event Action CloseButtonClickEvent;

        public void UpdateText(int code, string message)
        {
            _code = code;
            _message = message;
        }

        public void OnCloseButtonClick()
        {
            CloseButtonClickEvent?.Invoke();
        }

        protected override void ResetContent()
        {
            _code = 0;
            _message = null;
        }
    }
}
