/*
 * Keeps one Messenger alive across scenes and feeds logged exceptions into the MSGR message ring.
 * The first instance to wake becomes instance and survives scene loads. On the first run only, it
 * sizes MSGR to strsCount lines of initString. Later copies destroy themselves. While enabled it
 * listens to Application.logMessageReceived and forwards exception messages only.
 */
using UnityEngine;
using UnityEngine.Events;

public class Messenger : MonoBehaviour
{
	public static Messenger instance = null;

	/// <summary>
	/// Reads the screen size when the component is created, so the area covers the top half of the
	/// screen.
	/// </summary>
	public Rect Area = new Rect (0, 0, Screen.width, Screen.height/2);
	public string initString = "."; 
	public int strsCount = 10;
	public GUIStyle messStyle;

	[System.Serializable]
	public class ChangeLocalShowFlagEvent : UnityEvent <Messenger>{}

	[SerializeField]
	public ChangeLocalShowFlagEvent OnChangeLocalShowFlag;

	protected bool localShowFlag = true;
	public bool GetlocalShowFlag() 
	{
		return localShowFlag;
	}

	void Awake() {
		if (instance == null) {
			instance = this;
			DontDestroyOnLoad (gameObject);
			if (MSGR.firstTimeInit) {
				MSGR.firstTimeInit = false;
				MSGR.Init (strsCount, initString);
			}
		} else {
			Destroy (gameObject);
		}
	}

	void OnEnable ()
	{
		Application.logMessageReceived += OnException;
	}

	void OnDisable ()
	{
		Application.logMessageReceived -= OnException;
	}

	void OnDestroy ()
	{
	}

	void OnException (string logString, string stackTrace, LogType type)
	{
		if (type == LogType.Exception) {
			MSGR.Message (logString);
		}
	}

	void Start () {
	}

	void OnGUI () {
	}

	void Update () {
	}

	string ResultString ()
	{
		string tmpstr = string.Empty;
		// Joins the first strsCount lines of MSGR, each ending in a newline. MSGR must hold at
		// least that many lines, which Init with the same count provides.
		for (int i = 0; i < strsCount; i++) {
			tmpstr = tmpstr + MSGR.messStrs[i] + "\n";
		}
		return tmpstr;
	}
}
