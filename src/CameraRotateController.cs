/*
 * Turns drag gestures into camera rotation: each drag event sends MainController the pointer
 * movement since the previous event as a fraction of the screen size, following only the pointer
 * that went down first.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CameraRotateController : Controller
{
	private Vector2 startPos;
	bool pointerDown = false;
	int touchID;

	public override void OnDrag(PointerEventData data)
	{
		if (!pointerDown)
			OnPointerDown(data);
		if (data.pointerId != touchID) return;
		float screenWidth = Screen.width;
		float screenHeight = Screen.height;

		Vector2 vectorPos = data.position - startPos;
		// On a 1920-pixel-wide screen a 96-pixel move gives x = 0.05.
		vectorPos = new Vector2(vectorPos.x / screenWidth, vectorPos.y / screenHeight);
		MainController.instance.ControllerValueChange(MainController.ControllerType.CameraRotation, vectorPos);
		startPos = data.position;
	}

	public override void OnPointerDown(PointerEventData data)
	{
		startPos = data.position;
		pointerDown = true;
		touchID = data.pointerId;
	}

	public override void OnPointerUp(PointerEventData data)
	{
		pointerDown = false;
	}
}
