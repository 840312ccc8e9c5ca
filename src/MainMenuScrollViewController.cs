/*
 * Highlights the main menu's focused button. Each frame, the button whose index equals the scroll
 * view's current screen becomes interactable and eases toward maxScale with the maxPivot y. All
 * other buttons are disabled and ease toward minScale with minPivot. Shortly after start, the view
 * is advanced by one screen, once.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuScrollViewController : MonoBehaviour 
{
	public GameObject[] buttons;

	public HorizontalScrollSnap view;
	
	public float minScale;
	public float maxScale;

	public float minPivot;
	public float maxPivot;

	public float transitionSpeed;

	private bool scrolled=false;

	void Start () 
	{
		if(!scrolled)
		{
			// Invoke finds next by name at run time, so renaming next breaks this call without a
			// compile error.
			Invoke("next",0.2f);
		}
	}

	void next()
	{
		if (!scrolled)
		{
			view.NextScreen();
			scrolled = true;
		}
	}

	void Update () 
	{
		for(int i=0;i<buttons.Length;i++)
		{
			// The buttons array must be in the same order as the scroll view's screens, because an
			// array index is compared with the screen index.
			if(i == view.CurrentScreen())
			{
				buttons[i].GetComponent<Button>().interactable = true;
				// The step is t = deltaTime × transitionSpeed. At 50 fps with speed 5, t is 0.1,
				// so each frame closes 10% of the gap that remains. Lerp clamps t at 1, so a speed
				// of 50 or more jumps straight to the target.
				buttons[i].gameObject.transform.localScale = Vector3.Lerp(buttons[i].gameObject.transform.localScale,new Vector3(maxScale, maxScale, maxScale), Time.deltaTime*transitionSpeed);
				// Only the y of the pivot changes, and it changes at once; only the scale is
				// eased.
				buttons[i].gameObject.GetComponent<RectTransform>().pivot = new Vector2(buttons[i].gameObject.GetComponent<RectTransform>().pivot.x, maxPivot);
			}
			else
			{
				buttons[i].GetComponent<Button>().interactable = false;
				buttons[i].gameObject.transform.localScale = Vector3.Lerp(buttons[i].gameObject.transform.localScale,new Vector3(minScale, minScale, minScale), Time.deltaTime*transitionSpeed);
				buttons[i].gameObject.GetComponent<RectTransform>().pivot = new Vector2(buttons[i].gameObject.GetComponent<RectTransform>().pivot.x, minPivot);
			}
		}
	}
}
