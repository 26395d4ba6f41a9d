/*
 * Wraps Unity's Resources.LoadAsync in a promise that resolves with the loaded asset cast to T.
 * The promise resolves with null if nothing is found or the asset is not a T. Load must be called
 * to start loading.
 */
using UnityEngine;

namespace BackOfficeSDK
{
    internal class ResourceLoadAsyncRequest<T> : Promise<T> where T : UnityEngine.Object
    {
        private readonly string path;

        public ResourceLoadAsyncRequest(string path)
        {
            this.path = path;
        }

        public void Load()
        {
            ResourceRequest request = Resources.LoadAsync<T>(path);
            request.completed += RequestCompleted;
        }

        private void RequestCompleted(AsyncOperation asyncOperation)
        {
            // Detaching the handler keeps the operation from holding this request once it has
            // resolved.
            asyncOperation.completed -= RequestCompleted;

            ResourceRequest request = asyncOperation as ResourceRequest;
            // The as-casts yield null rather than throwing when the asset is missing or of another
            // type.
            Resolve(request.asset as T);
        }
    }
}
