using UnityEngine;

namespace Framework.Gui2D
{
	/// <summary>
	/// Button with UV.
	/// </summary>
	[RequireComponent (typeof(MeshCollider))]
	[RequireComponent (typeof(MeshRenderer))]
	[RequireComponent (typeof(MeshFilter))]
	public class ButtonUV : MonoBehaviour
	{
		public Base.ImageZone NormalImageZone;
		public Base.ImageZone PressedImageZone;
		public Base.ImageZone DisableImageZone;
		public ButtonStatus State;
		public bool IsTouchTrigger = true;				// if not, always display normal state image.

		/// <summary>
		/// Unit quad centred on the origin, so scale sets size and position sets the centre.
		/// </summary>
		private Vector3[] vertices = new Vector3[] {	new Vector3 (-0.5f, -0.5f, 0),
														new Vector3 (+0.5f, +0.5f, 0),
														new Vector3 (+0.5f, -0.5f, 0),
														new Vector3 (-0.5f, +0.5f, 0),	};
		/// <summary>
		/// Index order pairs with UV order base, far corner, +U, +V from UVZone.getUVPoints.
		/// </summary>
		private int[] triangles = new int[] {			0, 1, 2, 
														1, 0, 3 	};
		private Vector3[] normals = new Vector3[] {		Vector3.back, 
														Vector3.back, 
														Vector3.back,
														Vector3.back };
		// vertex [-0.5~0.5,-0.5~0.5], + normal.

		private void Start ()
		{
			DrawUI ();
		}

		public void DrawUI ()
		{
			Material mat = GetComponent<Renderer>().sharedMaterial;
			if (mat == null) {
				Debug.Log ("Please assign material for object first !");
				return;
			}

			Base.ImageZone saveImageZone = NormalImageZone;
			switch (State) {
			case ButtonStatus.Normal:
				saveImageZone = NormalImageZone;
				break;
			case ButtonStatus.Pressed:
				saveImageZone = PressedImageZone;
				break;
			case ButtonStatus.Disable:
				saveImageZone = DisableImageZone;
				break;
			default:
				break;
			}

			// everything is information about this button.
			Mesh mesh = new Mesh ();
			mesh.Clear ();
			mesh.vertices = vertices;
			mesh.triangles = triangles;
			mesh.normals = normals;
			// Uses the material's main texture size; an unmapped zone yields null UVs.
			mesh.uv = saveImageZone.getUVPoints (mat);
			// update content.
			Destroy (gameObject.GetComponent<MeshFilter> ().mesh);
			gameObject.GetComponent<MeshFilter> ().mesh = mesh;
		}


		/// <summary>
		/// Raises the touch down event. Fire when user press down a button.
		/// </summary>
		/// <param name="touchPos">Touch position.</param>
		public void OnTouchDown (Vector3 touchPos)
		{
			// Disabled buttons and non-trigger buttons ignore touches.
			if (State != ButtonStatus.Disable && IsTouchTrigger) {
				State = ButtonStatus.Pressed;
				DrawUI ();
			}
		}

		/// <summary>
		/// Raises the touch up event. Fire when user release a button.
		/// </summary>
		/// <param name="touchPos">Touch position.</param>
		public void OnTouchUp (Vector3 touchPos)
		{
			if (State != ButtonStatus.Disable && IsTouchTrigger) {
				State = ButtonStatus.Normal;
				DrawUI ();
			}
		}

		/// <summary>
		/// Raises the touch exit event. Fire when user exit out of button.
		/// </summary>
		/// <param name="touchPos">Touch position.</param>
		public void OnTouchExit (Vector3 touchPos)
		{
			if (State != ButtonStatus.Disable && IsTouchTrigger) {
				State = ButtonStatus.Normal;
				DrawUI ();
			}
		}
	}

	public enum ButtonStatus {
		Normal, Pressed, Disable,
	}
}
