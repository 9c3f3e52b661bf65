/*
 * Pins this object at set distances from the edges of the main orthographic camera's view. Process
 * runs in Awake and can be called again after the aspect changes; it treats localScale as the
 * object's size and localPosition as its offset from the view center.
 */
using UnityEngine;


namespace Framework.Gui2D
{
	/// <summary>
	/// Responsive to camera bound after change Aspect in runtime.
	/// </summary>
	public class AutoPadding : MonoBehaviour
	{
		public bool LookTop = false;
		public bool LookRight = false;
		public bool LookBottom = false;
		public bool LookLeft = false;

		public float Top = 0;
		public float Right = 0;
		public float Bottom = 0;
		public float Left = 0;

		private void Awake ()
		{
			Process ();
		}

		public void Process ()
		{
			// area of screen
			float ScreenHeight = Camera.main.orthographicSize * 2;
			// Width follows the screen aspect: orthographicSize 5 on a 16:9 screen gives a view of
			// 10 by about 17.78 world units.
			float ScreenWidth = ScreenHeight * Screen.width / Screen.height;
			// size of this object
			float currentWidth = LookLeft && LookRight ? (ScreenWidth - Right - Left): transform.localScale.x;
			float currentHeight = LookTop && LookBottom ? (ScreenHeight - Top - Bottom): transform.localScale.y;
			// position of this object
			float currentX = transform.localPosition.x;
			float currentY = transform.localPosition.y;

			if (LookTop) {
				currentY = ScreenHeight/2 - (Top + currentHeight/2);
			}
			if (LookBottom) {
				currentY = Bottom + currentHeight/2 - ScreenHeight/2;
			}
			if (LookLeft) {
				// With both sides pinned, this branch and the right branch give the same x, (Left
				// - Right) / 2.
				currentX = Left + (currentWidth/2) - (ScreenWidth/2);
			}
			if (LookRight) {
				currentX = ScreenWidth/2 - (Right + currentWidth/2);
			}

			transform.localScale = new Vector3 (currentWidth, currentHeight, transform.localScale.z);
			transform.localPosition = new Vector3 (currentX, currentY, transform.localPosition.z);

			return;
		}
	}

}
