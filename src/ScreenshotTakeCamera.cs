using UnityEngine;

/// <summary>
/// Holds only a file name to save. Start and Update are empty.
/// </summary>
public class ScreenshotTakeCamera : MonoBehaviour
{

	public string fileNameToSave;

	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
