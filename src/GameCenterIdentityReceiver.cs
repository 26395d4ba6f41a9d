/*
 * MonoBehaviour that turns its two public string methods into events, so identity requests can
 * subscribe and unsubscribe their handlers.
 */
using System;
using UnityEngine;

namespace BackOfficeSDK
{
    public class GameCenterIdentityReceiver : MonoBehaviour 
    {
        public static GameCenterIdentityReceiver instance;

        public event Action<string> IdentitySuccess;
        public event Action<string> IdentityError;

        public void OnIdentitySuccess(string identityString)
        {
            // Raising is skipped when nobody is subscribed.
            if (IdentitySuccess != null)
                IdentitySuccess(identityString);
        }

        public void OnIdentityError(string error)
        {
            if (IdentityError != null)
                IdentityError(error);
        }
    }
}
