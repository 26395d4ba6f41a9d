/*
 * Wraps UnityWebRequest in GET and POST calls driven by coroutines, which keep their last outcome
 * in flags. Each Send clears the previous result and waits for the request. Process then sorts the
 * result into success with parsed Data, a retryable error, or a 4xx client error with parsed
 * ErrorData. The same request object can be sent again and again, which the retry loops rely on.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using System.Text;
using BackOfficeSDK;

namespace EvmeTia
{
    internal class ServerGetRequest<TResp> : ServerRequest<TResp>
    {
		public readonly string url;

		public ServerGetRequest(string url)
		{
			this.url = url;
		}

		public IEnumerator Send()
		{
			Reset();

			using (UnityWebRequest webRequest = UnityWebRequest.Get(url))
			{
				webRequest.timeout = 600;

				yield return webRequest.SendWebRequest();

                Process(webRequest);
            }
		}
	}

    [Serializable]
    class ServerPostRequest<TReq, TResp> : ServerRequest<TResp>
    {
        public readonly string url;
		public readonly TReq postData;

		public ServerPostRequest(string url, TReq postData)
        {
            this.url = url;
            this.postData = postData;
        }

		public IEnumerator Send()
        {
            Reset();
            using (UnityWebRequest webRequest = UnityWebRequest.Post(url, UnityWebRequest.kHttpVerbPOST))
            {

                // The body is whatever TReq.ToString returns, so TReq must override it to give
                // JSON, as RequestData does. The raw upload handler replaces the one that Post set
                // up.
                string bodyString = postData.ToString();
                byte[] body = Encoding.UTF8.GetBytes(bodyString);

                webRequest.uploadHandler = new UploadHandlerRaw(body);
                webRequest.SetRequestHeader("Content-Type", "application/json");
                webRequest.timeout = 600;

                yield return webRequest.SendWebRequest();
                Process(webRequest);
            }
		}
	}

	internal class ServerRequest<TResp>
	{
		public bool IsCompleted { get; private set; }
		public bool IsError { get; private set; }
		public bool IsInternalClientError { get; private set; }
		public ErrorData InternalClientError { get; private set; }
		public TResp Data { get; private set; }

		protected void Reset()
		{
			IsCompleted = false;
			IsError = false;
			IsInternalClientError = false;
			InternalClientError = null;
			Data = default(TResp);
		}

		protected void Process(UnityWebRequest webRequest)
		{
			if (webRequest.isNetworkError)
			{
				IsError = true;
			}
			else if (webRequest.isHttpError)
			{
				IsError = true;
				// Only 4xx codes are parsed as ErrorData. 5xx responses stay plain errors, and
				// callers retry them.
				if (webRequest.responseCode >= 400 && webRequest.responseCode < 500)
				{
					IsInternalClientError = true;
					InternalClientError = JsonUtility.FromJson<ErrorData>(Encoding.UTF8.GetString(webRequest.downloadHandler.data));
				}
			}
			else
			{
                Data = JsonUtility.FromJson<TResp>(Encoding.UTF8.GetString(webRequest.downloadHandler.data));
			}
			// IsCompleted is set on every path, including errors.
			IsCompleted = true;
		}
	}
}

namespace BackOfficeSDK
{
	class ErrorData
	{
		public int code;
		public string msg;
	}
}
