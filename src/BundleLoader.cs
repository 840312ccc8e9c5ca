/*
 * Loads scenes either from the build or, for scenes mapped to bundle files, by downloading the
 * bundle and loading the scene from it. LoadSceneAsync returns an AsyncOpWrapper at once, and the
 * DownloadSceneProcess coroutine fills in its operation later, after LoadVersionNumber has fetched
 * the bundle version and URL root. Progress and errors go to the caller's I_SceneLoaderInvoker.
 * The bundle is held in a field until OnSceneLoaded unloads it.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.IO;

public class BundleLoader : MonoBehaviour {
	
	/// <summary>
	/// Read on each access, so it picks up the root that LoadVersionNumber writes into Defaults.
	/// </summary>
	string BundleURLRoot { get { return Defaults.bundleUrlRoot; } }
	public bool needToCleanCache = false;
	int bundleVersionNumber = 0;
	bool versionTaken = false; 	bool isDebug = false;
	bool isAndroid = false;
	bool isFirstTimeLoaded = false;
	bool isLoading = false;
	bool isCacheLoading = false;

	Text text;
	AssetBundle bundle;
	/// <summary>
	/// Shared by LoadSceneAsync and the download coroutine, which writes the scene operation into
	/// it once the bundle is ready.
	/// </summary>
	AsyncOpWrapper asyncOpWrapper;
	Service.I_SceneLoaderInvoker loaderInvoker;
	float progress;
	void Start () 
	{
		SceneManager.sceneLoaded += OnSceneLoaded;

		if(Application.platform == RuntimePlatform.Android)
			isAndroid = true;
	}

	bool DownloadInThisScene()
	{
		return true;
	}

	public AsyncOpWrapper LoadSceneAsync(string sceneName,Service.I_SceneLoaderInvoker _invoker) // загружаем асинхранно
	{
		// A no-op invoker stands in for null, so later OnStart, OnProgress and OnError calls need
		// no checks.
		if(_invoker != null)
			loaderInvoker = _invoker;
		else
			loaderInvoker = new LoaderInvokerClassCap(); 

		asyncOpWrapper = new AsyncOpWrapper();
		// Scenes in the fixed build list skip the download path and OnStart entirely.
		if (IsSceneInBuild(sceneName))
		{
			AsyncOperation localAO = SceneManager.LoadSceneAsync(sceneName);

			Debug.Log("Loading from build "+sceneName);
			this.asyncOpWrapper.ao.op = localAO;
			localAO.allowSceneActivation=true;
			return asyncOpWrapper;
		}
			
		Debug.Log("download scene "+sceneName);

		loaderInvoker.OnStart();
		StartCoroutine(DownloadSceneProcess(sceneName));
		return asyncOpWrapper;
	}

	bool IsSceneInBuild (string scenename)
	{
		List<string> buildSceneNames = new List<string>() {
			"preloadScene",
			"EntryPoint",
			"MainMenu",
			"Getto_1lvl_new",
			"2st_new",
			"3_st_new",
			"loadingscene"};
		
		return buildSceneNames.Contains(scenename);
	}

	public IEnumerator DownloadSceneProcess(string sceneName)
	{
		// wait until strings arrive because WWW.LoadFromCacheOrDownload() need it
		if(!versionTaken)
			StartCoroutine(LoadVersionNumber());

		// Polls every 0.1 s of real time, so it still advances when Time.timeScale is 0.
		while(!versionTaken)
		{
			yield return new WaitForSecondsRealtime(0.1f);
		}
		
		if(isLoading)
		{
			if(isCacheLoading)
			{
				while(isLoading)
				{
					yield return new WaitForSecondsRealtime(0.1f);
				}
			}
			else
				yield break;
		}
			
		Debug.Log("Download proc..");

		while (!Caching.ready)
            yield return null;

        Debug.Log("Cache is Ok");

		string bundleFileName = GetBundleFileName(sceneName);
		if(bundleFileName == null)
			yield break;
		string bundleUrl = BundleURLRoot + bundleFileName;


				Debug.Log(string.Format("Download from {0} bundle ver {1}",BundleURLRoot,bundleVersionNumber));
			
				// The version number is the cache key: the same number reuses the cached bundle,
				// and a different one downloads again.
				using (WWW www = WWW.LoadFromCacheOrDownload(bundleUrl, bundleVersionNumber))
				{ 
					do
					{
						yield return new WaitForSecondsRealtime(0.1f);
						progress = www.progress;
						loaderInvoker.OnProgress(progress);

						// A non-empty error ends the coroutine; the wrapper's op stays null, so
						// its _isDone stays false.
						if(!string.IsNullOrEmpty(www.error))
						{
							Error("download from bundle error "+bundleUrl);
							yield break;
						}
					}while(!www.isDone );

					Debug.Log("bundle download Complete");
					bundle = www.assetBundle;
					string[] scenePath = bundle.GetAllScenePaths();
					bool found = false;
					// Matches by file name without extension, so a bundle path ending in
					// 6_st_new.unity matches the scene 6_st_new.
					for (int i = 0; i < scenePath.Length; i++) 
					{
						if(Path.GetFileNameWithoutExtension(scenePath[i]) == sceneName)
						{
							Debug.Log("Found"+sceneName);
							AsyncOperation localAO = SceneManager.LoadSceneAsync(sceneName);

							this.asyncOpWrapper.ao.op = localAO;
							localAO.allowSceneActivation=true;
							found = true;
							break;
						}

					}

					if(!found)
					{
						// Unload(false) frees the bundle but leaves already loaded assets alive.
						bundle.Unload(false);
						bundle = null;
						Error("Scene "+sceneName+" not found in resource"+bundleUrl);
					}
				}
			
	}

	/// <summary>
	/// Several scenes share one bundle file, e.g. 4_st_new and 5_st_new both map to scb1.dat.
	/// </summary>
	string GetBundleFileName(string _name)
	{
		Dictionary<string, string> bundleFileNames = new Dictionary<string, string>()
		{
			{"4_st_new","scb1.dat"},
			{"5_st_new","scb1.dat"},
			{"6_st_new","scb2.dat"},
			{"7_st_new","scb2.dat"},
			{"8_st_new","scb2.dat"},
		};

		if(!bundleFileNames.ContainsKey(_name))
		{
			Error("wrong scene name to load bundle");
			return null;
		}
		else
		{
			return bundleFileNames[_name];
		}
	}

	public void ClearCache()
	{
		Debug.Log("Cache Cleaned " + Caching.ClearCache());
	}

	public void OnSceneLoaded(Scene _scene, LoadSceneMode _mode)
	{

		// Runs after every scene load, including loads from the build, so the bundle lives only
		// until a scene finishes loading.
		if(this.bundle != null)
		{
			bundle.Unload(false);
			bundle = null;
		}
	}
			
	IEnumerator LoadVersionNumber()
	{
		Debug.Log("Load ver Number");

			// Saved game data supplies the fallback version when the request fails or its text
			// can't be parsed.
			GameData gd = new Service.GameDataFileWork().LoadGameData();
			string versionURL = "http://downloads.example/game/version";
				
			
				using (WWW www = new WWW(versionURL))
				{ 
					do
					{
						yield return new WaitForSecondsRealtime(0.1f);

						if(!string.IsNullOrEmpty(www.error))
						{
							Error("Error Loading bundleVersion."+"\n"+www.error + "\nload from gdata");
							bundleVersionNumber = gd.bundleVersionNumber;
							versionTaken = true;
							yield break;
						}
					}
					while(!www.isDone );
						// Every line break form becomes a space so the text splits into tokens: a
						// reply of "7", a newline, then "root" gives version 7 and bundle URL root
						// "root".
						string versionText = www.text.Replace("\n\r"," ");
						versionText = versionText.Replace("\r\n"," ");
						versionText = versionText.Replace("\r"," ");
						versionText = versionText.Replace("\n"," ");
						var splitted = versionText.Split(new char[] {' '}, StringSplitOptions.RemoveEmptyEntries);
						int parsedVersion;
						if(splitted.Length < 2 || !int.TryParse(splitted[0], out parsedVersion))
						{
							Error("Error Loading bundleVersion."+"\n"+www.text + "\nload from gdata");
							bundleVersionNumber = gd.bundleVersionNumber;
							versionTaken = true;
							yield break;
						}
						string versionNumber = splitted[0];
						Defaults.bundleUrlRoot = splitted[1];
						bundleVersionNumber =Convert.ToInt32(versionNumber);
					Debug.Log("Version number is " + bundleVersionNumber);
					// Saves only when the version changed, so the fallback is the last version
					// fetched.
					if(gd.bundleVersionNumber != bundleVersionNumber)
					{
					Debug.Log(string.Format("Prev ver {0}\nSave To Gamedata",gd.bundleVersionNumber));
					gd.bundleVersionNumber = bundleVersionNumber;

						new Service.GameDataFileWork().SaveGameData(gd);
					}
					versionTaken = true;
				}
			
	}

	void Error(string s, bool throwScreen = true)
	{
		Debug.LogError(s, throwScreen);
		loaderInvoker.OnError(s);
	}


		public class MyasyncOp
		{
			public AsyncOperation op;

			/// <summary>
			/// op is null until a load starts; the catch turns that into not done and 0 progress.
			/// </summary>
			public bool _isDone
			{ get { try{return op.isDone;}catch{return false;} } }

			public float _progress
			{ get { try{return op.progress;}catch{return 0;} } }

		}

    	public class AsyncOpWrapper
		{
			public MyasyncOp ao;
			public AsyncOpWrapper()
			{
				ao = new MyasyncOp();
			}
		}

		class LoaderInvokerClassCap : Service.I_SceneLoaderInvoker
		{
			public void OnStart(){}
			public void OnProgress(float t){}
			public void OnError(string error){}
		}
}
