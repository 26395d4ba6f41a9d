/*
 * Gets a device token once and stores it in PlayerPrefs. Start runs a coroutine that fetches an
 * endpoint description, retrying on failure, and resolves a shared promise with it. Init adds a
 * handler to that promise, so Init works whether it runs before or after the fetch finishes. The
 * handler builds the device request and starts a second retrying coroutine, which posts the
 * request to the returned host and saves the token. When a token is already saved, Init adds no
 * handler and the fetch coroutine stops at once.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using BackOfficeSDK;

namespace EvmeTia
{
    class DorberoIdService : MonoBehaviour
    {
        private const byte CURRENT_PLATFORM_ID = 1;
        private const int INITIAL_PING_INTERVAL = 1; // Sec
        private const int MAX_PING_INTERVAL = 100; // Sec
        private const int PING_INTERVAL_MULTIPLIER = 2;

        private const string TOKEN_KEY = "dorbero_id_token";

        /// <summary>
        /// Only GetEndPointCoroutine resolves this, after a successful response. It stays pending
        /// if that coroutine stops early.
        /// </summary>
        private Promise<EndPointResponseData> _getEndPointPromise = new Promise<EndPointResponseData>();

		void Start()
        {
			StartCoroutine(GetEndPointCoroutine());
        }

        public void Init(string appId)
        {
			string token = PlayerPrefs.GetString(TOKEN_KEY);
			if (string.IsNullOrEmpty(token))
			{
				_getEndPointPromise.Done(resp =>
				{
					var deviceInfo = BackOfficeSDK.BackOffice.DeviceInfo;
					if (deviceInfo == null)
					{
						if (!Application.isEditor)
						{
							Debug.Log("Warning! Device info is null");
						}
						// Without device info no request is sent, and the handler does not run
						// again to retry.
						return;
					}

					InitRequestData initRequestData = new InitRequestData
					{
						app = appId,
						p = CURRENT_PLATFORM_ID,
						id = deviceInfo.DeviceId,
						locale = deviceInfo.Locale,
						adid = deviceInfo.Adid,
					};

					if (resp.dorberoid != null)
					{
						StartCoroutine(InitCoroutine(resp.dorberoid.url, initRequestData));
					}
				});
			}
		}

		IEnumerator GetEndPointCoroutine()
		{
			string token = PlayerPrefs.GetString(TOKEN_KEY);
			if (!string.IsNullOrEmpty(token))
			{
				yield break;
			}

			ServerGetRequest<EndPointResponseData> endPointRequest = new ServerGetRequest<EndPointResponseData>("https://api.idservice.example/api/v1/init");
			int pingInterval = INITIAL_PING_INTERVAL;

			do
			{
				yield return endPointRequest.Send();

				// A 4xx response ends the loop, so the promise is never resolved and Init handlers
				// never run.
				if (endPointRequest.IsInternalClientError)
				{
					Debug.LogWarning($"[DorberoId][{nameof(GetEndPointCoroutine)}] Endpoint internal error");
					yield break;
				}
				else if (endPointRequest.IsError)
				{
					// Backoff example: the waits are 1, 2, 4, 8, 16, 32 and 64 seconds. The next
					// value, 128, is clamped, so every later wait is 100 seconds.
					if (pingInterval > MAX_PING_INTERVAL)
					{
						pingInterval = MAX_PING_INTERVAL;
					}
					
					yield return new WaitForSeconds(pingInterval);
					pingInterval *= PING_INTERVAL_MULTIPLIER;
				}
			}
			while (endPointRequest.IsError);

			_getEndPointPromise.Resolve(endPointRequest.Data);
		}

		IEnumerator InitCoroutine(string dorberoIdHost, InitRequestData initRequestData)
		{
			ServerPostRequest<InitRequestData, InitResponseData> initRequest = new ServerPostRequest<InitRequestData, InitResponseData>(dorberoIdHost + "v1/kostil", initRequestData);
			int pingInterval = INITIAL_PING_INTERVAL;

			do
			{
				yield return initRequest.Send();

				if (initRequest.IsInternalClientError)
				{
					Debug.LogWarning($"[DorberoId][{nameof(InitCoroutine)}] Internal error send request");
					yield break;
				}
				else if (initRequest.IsError)
				{
					if (pingInterval > MAX_PING_INTERVAL)
					{
						pingInterval = MAX_PING_INTERVAL;
					}

					yield return new WaitForSeconds(pingInterval);
					pingInterval *= PING_INTERVAL_MULTIPLIER;
				}
			}
			while (initRequest.IsError);

			Debug.LogFormat("Response: {0}", initRequest.IsError);

			// Once the token is saved, later Start and Init calls skip all requests.
			PlayerPrefs.SetString(TOKEN_KEY, initRequest.Data.tk);
		}
	}
}
