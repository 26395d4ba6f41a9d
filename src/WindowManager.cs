using System.Collections.Generic;
using UnityEngine;

namespace BackOfficeSDK
{
    /// <summary>
    /// Makes each window from its prefab once, under the canvas, and hands back the same one after.
    /// </summary>
    internal class WindowManager : IWindowManager
    {
        private const string CANVAS_KEY = "Canvas";

        private readonly ResourceLoader _resourceLoader;
        private readonly int _servicesBesideEmail;
        private readonly Dictionary<string, Promise<GameObject>> _windows = new Dictionary<string, Promise<GameObject>>();

        public WindowManager(IResourceMapper mapper, int servicesBesideEmail)
        {
            _resourceLoader = new ResourceLoader(mapper);
            _servicesBesideEmail = servicesBesideEmail;
        }

        public ICanvasWindow Canvas { get; private set; }

        public IPromise<T> LoadWindow<T>(string key) where T : class
        {
            Promise<T> promise = new Promise<T>();
            LoadGameObject(key).Done(gameObject => promise.Resolve(gameObject.GetComponent<T>()));
            return promise;
        }

        public IPromise<IWindow> LoadWindow(string key)
        {
            return LoadWindow<IWindow>(key);
        }

        public IPromise<ICanvasWindow> LoadCanvas()
        {
            // Handlers run in the order they were added, so Canvas is set before the caller's.
            IPromise<ICanvasWindow> promise = LoadWindow<ICanvasWindow>(CANVAS_KEY);
            promise.Done(canvas => Canvas = canvas);
            return promise;
        }

        /// <summary>
        /// The login screen shows this many services beside the email field; more need a screen of
        /// their own.
        /// </summary>
        public bool ShouldLoginScreenBeSplitted(int linkServicesNumber)
        {
            return linkServicesNumber > _servicesBesideEmail;
        }

        private IPromise<GameObject> LoadGameObject(string key)
        {
            Promise<GameObject> promise;
            if (!_windows.TryGetValue(key, out promise))
            {
                promise = new Promise<GameObject>();
                _windows.Add(key, promise);
                _resourceLoader.LoadAsync(key).Done(prefab =>
                {
                    GameObject window = Object.Instantiate(prefab);
                    if (key != CANVAS_KEY)
                    {
                        LoadGameObject(CANVAS_KEY).Done(canvas => window.transform.SetParent(canvas.transform));
                    }
                    else
                    {
                        Object.DontDestroyOnLoad(window);
                    }
                    promise.Resolve(window);
                });
            }
            return promise;
        }
    }
}
