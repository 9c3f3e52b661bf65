using UnityEngine;


namespace Framework.Util
{
	/// <summary>
	/// Hands a tap to the object under it (OnTouchDown, then OnTouchUp when released on it or
	/// OnTouchExit when released off it) and Escape to OnKeyEscape on this object.
	/// </summary>
	public class InputManager : MonoBehaviour
	{
		private GameObject _touched;

		private void Update ()
		{
			if (Input.GetKeyUp (KeyCode.Escape)) {
				gameObject.SendMessage ("OnKeyEscape", null, SendMessageOptions.DontRequireReceiver);
			}

			RaycastHit hit;
			if (Input.GetMouseButtonDown (0) && Physics.Raycast (Camera.main.ScreenPointToRay (Input.mousePosition), out hit)) {
				_touched = hit.collider.gameObject;
				_touched.SendMessage ("OnTouchDown", hit.point, SendMessageOptions.DontRequireReceiver);
			}

			if (Input.GetMouseButtonUp (0) && _touched != null) {
				bool isOn = Physics.Raycast (Camera.main.ScreenPointToRay (Input.mousePosition), out hit) && hit.collider.gameObject == _touched;
				_touched.SendMessage (isOn ? "OnTouchUp" : "OnTouchExit", hit.point, SendMessageOptions.DontRequireReceiver);
				_touched = null;
			}
		}
	}
}
