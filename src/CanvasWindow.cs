using System;
using UnityEngine;

namespace BackOfficeSDK
{
    /// <summary>
    /// The overlay's root: every window is made under it. The overlay button covers the screen
    /// while a social sign-in runs, so a click on it cancels that sign-in.
    /// </summary>
    internal class CanvasWindow : BaseWindow, ICanvasWindow
    {
        [SerializeField]
        private bool _overlayButtonVisible;

        public event Action QuitButtonClickEvent;
        public event Action EcsapeButtonClickEvent;
        public event Action OverlayButtonClickEvent;

        public void UpdateOverlayButtonVisibility(bool visible)
        {
            _overlayButtonVisible = visible;
        }

        public void OnQuitButtonClick()
        {
            QuitButtonClickEvent?.Invoke();
        }

        public void OnEscapeButtonClick()
        {
            EcsapeButtonClickEvent?.Invoke();
        }

        public void OnOverlayButtonClick()
        {
            if (_overlayButtonVisible)
            {
                OverlayButtonClickEvent?.Invoke();
            }
        }

        protected override void ResetContent()
        {
            _overlayButtonVisible = false;
        }
    }
}
