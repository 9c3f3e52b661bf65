using UnityEngine;

namespace Framework.Gui2D
{
	/// <summary>
	/// Sends Message to Target when the button is released.
	/// </summary>
	public class ButtonMessage : MonoBehaviour
	{
		public GameObject Target;
		public string Message;

		public void OnTouchUp (Vector3 touchPos)
		{
			Target.SendMessage (Message, null, SendMessageOptions.DontRequireReceiver);
		}
	}
}
