/*
 * Plays open and close animations on a window's Animation component and runs a callback when each
 * one ends. Each request runs as a coroutine that first waits for the opposite animation to stop,
 * then plays its clip and polls until it finishes. Clip names are chosen per call from the screen
 * shape, and portrait variants are used only when those clips exist.
 */
using System;
using System.Collections;
using UnityEngine;

namespace BackOfficeSDK
{
    [RequireComponent(typeof(Animation))]
    internal class WindowAnimatorController : MonoBehaviour
    {
        private const string ANIMATION_NAME_OPEN = "OpenWindow";
        private const string ANIMATION_NAME_CLOSE = "CloseWindow";
        private const string ANIMATION_NAME_OPEN_PORTRAIT = "OpenWindowPortrait";
        private const string ANIMATION_NAME_CLOSE_PORTRAIT = "CloseWindowPortrait";
        private const string ANIMATION_NAME_IDLE = "Idle";
        private Animation _animation;

        private void Awake()
        {
            _animation = GetComponent<Animation>();
        }

        public void PlayOpenAnimation(Action callback)
        {
            StartCoroutine(PlayOpenAnimationCoroutine(callback));
        }

        public void PlayCloseAnimation(Action callback)
        {
            StartCoroutine(PlayCloseAnimationCoroutine(callback));
        }

        public void StopAnimation()
        {
            // A coroutine polling a stopped clip then goes on to its next step.
            _animation.Stop();
        }

        private IEnumerator PlayOpenAnimationCoroutine(Action callback)
        {
            string closeAnimationName = GetCloseAnimationName();
            while (_animation.IsPlaying(closeAnimationName))
            {
                yield return null;
            }

            var openAnimationName = GetOpenAnimationName();
            _animation.Play(openAnimationName);
            // An Idle clip, when present, is queued to follow the open clip.
            if (_animation.GetClip(ANIMATION_NAME_IDLE) != null)
            {
                _animation.PlayQueued(ANIMATION_NAME_IDLE);
            }

            // Waiting to the end of the frame gives the started clip a frame before polling
            // begins.
            yield return new WaitForEndOfFrame();

            // Only the open clip is watched, so the queued Idle clip does not hold back the
            // callback.
            while (_animation.IsPlaying(openAnimationName))
            {
                yield return null;
            }

            if (callback != null)
                callback();
        }

        private IEnumerator PlayCloseAnimationCoroutine(Action callback)
        {
            string openAnimationName = GetOpenAnimationName();
            while (_animation.IsPlaying(openAnimationName))
            {
                yield return null;
            }
            
            string closeAnimationName = GetCloseAnimationName();

            _animation.Play(closeAnimationName);
            yield return new WaitForEndOfFrame();

            // Close waits until no clip is playing at all.
            while(_animation.isPlaying)
            {
                yield return null;
            }

            if (callback != null)
                callback();
        }

        private string GetOpenAnimationName()
        {
            // Example: at 1080x1920 the width is smaller, so the portrait clip is used if the
            // component has it, and OpenWindow otherwise.
            if (IsPortraitOrientation() && _animation.GetClip(ANIMATION_NAME_OPEN_PORTRAIT) != null)
            {
                return ANIMATION_NAME_OPEN_PORTRAIT;
            }
            
            return ANIMATION_NAME_OPEN;
        }

        private string GetCloseAnimationName()
        {
            if (IsPortraitOrientation() && _animation.GetClip(ANIMATION_NAME_CLOSE_PORTRAIT) != null)
            {
                return ANIMATION_NAME_CLOSE_PORTRAIT;
            }

            return ANIMATION_NAME_CLOSE;
        }

        private bool IsPortraitOrientation()
        {
            // A square screen counts as landscape.
            return Screen.width < Screen.height;
        }
    }
}
