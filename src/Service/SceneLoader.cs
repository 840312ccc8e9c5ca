/*
 * Starts an asynchronous scene load either from the build's scene list or from asset bundles, and
 * returns a BundleLoader.AsyncOpWrapper in both cases. The shorter overloads fill in Bundle as the
 * source and null as the invoker. The Build path wraps SceneManager.LoadSceneAsync directly. The
 * Bundle path hands the scene name and invoker to the BundleLoader component on
 * MainProcessLogic.instance's object.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


namespace Service
{
    public class SceneLoader
    {
        const SceneLoadSource DEFAULT_SOURCE = SceneLoadSource.Bundle;
        public enum SceneLoadSource
        {
            Build,
            Bundle,
        }

        public SceneLoader()
        {

        }
        public BundleLoader.AsyncOpWrapper LoadSceneAsync(string sceneName)
        {
            return LoadSceneAsync(sceneName, SceneLoadSource.Bundle, null);
        }
        public BundleLoader.AsyncOpWrapper LoadSceneAsync(string sceneName, SceneLoadSource sceneLoadSource)
        {
            return LoadSceneAsync(sceneName, sceneLoadSource, null);
        }
        public BundleLoader.AsyncOpWrapper LoadSceneAsync(string sceneName, I_SceneLoaderInvoker _invoker)
        {
            return LoadSceneAsync(sceneName, SceneLoadSource.Bundle, _invoker);
        }
        public BundleLoader.AsyncOpWrapper LoadSceneAsync(string sceneName, SceneLoadSource sceneLoadScource, I_SceneLoaderInvoker _invoker)
        {

            if (sceneLoadScource == SceneLoadSource.Build)
            {
                var wrapper = new BundleLoader.AsyncOpWrapper();
                var ao = SceneManager.LoadSceneAsync(sceneName);
                Debug.Log("Loading from build " + sceneName, true);
                wrapper.ao.op = ao;
                // Allowing activation lets the scene switch in as soon as loading finishes.
                ao.allowSceneActivation = true;
                return wrapper;
            }
            else
            {
                BundleLoader bundleLoader = MainProcessLogic.instance.gameObject.GetComponent<BundleLoader>();
                if (bundleLoader == null)
                {
                    Debug.Log("No bundle Loader in main object", false);
                    // Without a BundleLoader there is nothing to load from, so callers receive
                    // null and must check for it.
                    return null;
                }
                return bundleLoader.LoadSceneAsync(sceneName, _invoker);
            }
        }
    }
}
