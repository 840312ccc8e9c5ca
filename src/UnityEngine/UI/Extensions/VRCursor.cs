/*
 * Moves a cursor object with the mouse and reports it to VRInputModule. Each frame it sets the
 * cursor from scaled mouse coordinates and submits a left click on the collider it is over.
 * Trigger enter and exit send pointer events and keep track of that collider.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UnityEngine.UI.Extensions
{
	[AddComponentMenu("UI/Extensions/VR Cursor")]
	public class VRCursor : MonoBehaviour
	{
		public float xSens = 0f;
		public float ySens = 0f;
		
		private Collider currentCollider = null;
		
		private void Update()
		{
			Vector3 pos = new Vector3();
			pos.x = Input.mousePosition.x*xSens;
			// With the default sensitivity of 0, the cursor stays at x 0, y -1 whatever the mouse
			// does.
			pos.y = Input.mousePosition.y*ySens - 1f;
			pos.z = transform.position.z;
			
			transform.position = pos;
			
			VRInputModule.cursorPosition = transform.position;
			if(Input.GetMouseButtonDown(0) && currentCollider)
			{
				VRInputModule.PointerSubmit(currentCollider.gameObject);
			}
		}
		
		private void OnTriggerEnter(Collider other)
		{
			VRInputModule.PointerEnter(other.gameObject);
			currentCollider = other;
		}
		
		private void OnTriggerExit(Collider other)
		{
			VRInputModule.PointerExit(other.gameObject);
			currentCollider = null;
		}
	}
}
