/*
 * Holds no state; it only passes accept clicks on as AcceptButtonClickEvent.
 */
using System;

namespace BackOfficeSDK
{
    internal class SuccessfulConnectionWindow : BaseWindow, ISuccessfulConnectionWindow
    {
        public event Action AcceptButtonClickEvent;

        public void OnAcceptButtonClick()
        {
            AcceptButtonClickEvent?.Invoke();
        }
    }
}
