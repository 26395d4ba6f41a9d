/*
 * Loads view prefabs by key through an IResourceMapper and caches one load request per key.
 * Repeated calls for the same key return the same promise, and only the first call starts a load.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BackOfficeSDK
{
    internal class ResourceLoader
    {
        private readonly IResourceMapper _mapper;
        private readonly Dictionary<string, ResourceLoadAsyncRequest<GameObject>> _viewLoadPromises;

        public ResourceLoader(IResourceMapper mapper)
        {
            _mapper = mapper;
            _viewLoadPromises = new Dictionary<string, ResourceLoadAsyncRequest<GameObject>>();
        }

        public IPromise<GameObject> LoadAsync(string key)
        {
            ResourceLoadAsyncRequest<GameObject> request;

            // The stored request is kept even if its asset resolved to null, so a failed load is
            // not retried for that key.
            _viewLoadPromises.TryGetValue(key, out request);

            if (request == null)
            {
                // A key the mapper does not know throws here, before anything is cached, so a
                // later call with that key throws again.
                string resource = _mapper.GetResourcePath(key);
                request = new ResourceLoadAsyncRequest<GameObject>(resource);
                request.Load();

                // Stored after Load starts; with no prior entry for the key, Add cannot hit a
                // duplicate.
                _viewLoadPromises.Add(key, request);
            }

            return request;
        }
    }
}
