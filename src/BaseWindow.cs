using UnityEngine;

namespace BackOfficeSDK
{
    /// <summary>
    /// Opens and closes a window through its animations. Window prefabs start inactive: Open
    /// activates the window, and Close deactivates it once the close animation has ended, unless
    /// the window was opened again meanwhile.
    /// </summary>
    [RequireComponent(typeof(WindowAnimatorController))]
    internal abstract class BaseWindow : MonoBehaviour, IWindow
    {
        private Promise _openAnimationPromise = new Promise();
        private Promise _disablePromise = new Promise();
        private bool _isDisablePromiseResolved;
        private bool _isOpen;
        private bool _isClosing;
        private bool _isCloseInterrupted;

        private WindowAnimatorController AnimatorController
        {
            get { return GetComponent<WindowAnimatorController>(); }
        }

        /// <summary>
        /// A window that was not open forgets what a state showed in it before; one that is open
        /// already, such as the header every state opens, keeps it.
        /// </summary>
        public void Open()
        {
            bool wasOpen = _isOpen;
            _isOpen = true;
            _isClosing = false;
            _isCloseInterrupted = false;
            if (_isDisablePromiseResolved)
            {
                _disablePromise = new Promise();
                _isDisablePromiseResolved = false;
            }

            gameObject.SetActive(true);
            if (!wasOpen)
            {
                ResetContent();
            }

            Promise openAnimationPromise = new Promise();
            _openAnimationPromise = openAnimationPromise;
            if (gameObject.activeInHierarchy)
            {
                AnimatorController.PlayOpenAnimation(openAnimationPromise.Resolve);
            }
            else
            {
                openAnimationPromise.Resolve();
            }
        }

        public void Close()
        {
            _isOpen = false;
            if (!gameObject.activeInHierarchy)
            {
                Deactivate();
                return;
            }

            _isClosing = true;
            AnimatorController.PlayCloseAnimation(OnCloseAnimationEnd);
        }

        public void ForceClose()
        {
            _isOpen = false;
            if (gameObject.activeInHierarchy)
            {
                AnimatorController.StopAnimation();
            }
            Deactivate();
        }

        public IPromise GetOpenAnimationPromise()
        {
            return _openAnimationPromise;
        }

        public IPromise GetDisablePromise()
        {
            return _disablePromise;
        }

        /// <summary>
        /// Clears what the states put in the window.
        /// </summary>
        protected virtual void ResetContent()
        {
        }

        /// <summary>
        /// A parent made inactive (the canvas closing) stops a running close animation: the close
        /// counts as done, and the window hides itself when the parent is shown again.
        /// </summary>
        private void OnDisable()
        {
            if (_isClosing)
            {
                _isClosing = false;
                _isCloseInterrupted = true;
                ResolveClosePromises();
            }
        }

        private void Update()
        {
            if (_isCloseInterrupted)
            {
                Deactivate();
            }
        }

        private void OnCloseAnimationEnd()
        {
            if (!_isOpen)
            {
                Deactivate();
            }
        }

        private void Deactivate()
        {
            _isClosing = false;
            _isCloseInterrupted = false;
            gameObject.SetActive(false);
            ResolveClosePromises();
        }

        private void ResolveClosePromises()
        {
            _openAnimationPromise.Resolve();
            _isDisablePromiseResolved = true;
            _disablePromise.Resolve();
        }
    }
}
