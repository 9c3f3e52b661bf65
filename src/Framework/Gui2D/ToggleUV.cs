/*
 * Shows one of two texture zones on a unit quad centered on the object, chosen by TurnOn. DrawUI
 * rebuilds the mesh in Start and after each change made through OnTouchUp or SetValue.
 */
using UnityEngine;

namespace Framework.Gui2D
{
	[RequireComponent(typeof(MeshFilter))]
	[RequireComponent(typeof(MeshRenderer))]
	[RequireComponent(typeof(MeshCollider))]
	/// <summary>
	/// Toogle 2State UV.
	/// </summary>
	public class ToggleUV : MonoBehaviour
	{
		public Base.ImageZone OnImageZone;
		public Base.ImageZone OffImageZone;
		/// <summary>
		/// When false, OnTouchUp leaves TurnOn as it is, but SetValue still works.
		/// </summary>
		public bool IsTouchTrigger = true;
		public bool TurnOn = true;
		
		
		private Vector3[] vertices = new Vector3[] { 
			new Vector3(-0.5f,-0.5f, 0), 
			new Vector3( 0.5f, 0.5f, 0), 
			new Vector3( 0.5f,-0.5f, 0),
			new Vector3( -0.5f , 0.5f, 0)
		};
		private int[] triangles = new int[] { 
			0, 1, 2, 
			1, 0, 3 
		};
		private Vector3[] normals = new Vector3[] { 
			Vector3.back, 
			Vector3.back, 
			Vector3.back, 
			Vector3.back 
		};
		
		private void Start()
		{
			DrawUI();
		}
		
		public void DrawUI()
		{
			Material mat = GetComponent<Renderer>().sharedMaterial;
			if(mat == null) {
				Debug.Log ("Please assign material for object first !");
				return;
			}		
	
			// On each redraw, the chosen zone is converted to UVs against the size of the
			// material's main texture.
			Base.UVZone saveUVZone = (TurnOn ? OnImageZone : OffImageZone).getUVZone (mat);
			
			Mesh mesh = new Mesh();
			mesh.Clear ();
			mesh.vertices = vertices;
			mesh.triangles = triangles;
			mesh.normals = normals;
			mesh.uv = saveUVZone.getUVPoints();
			
			// The old mesh is destroyed before the new one is set.
			Destroy(gameObject.GetComponent<MeshFilter>().mesh);
			gameObject.GetComponent<MeshFilter>().mesh = mesh;
		}
		
		
		public void OnTouchUp(Vector3 touchInput)
		{
			// Touch flips state and redraws at once.
			if(IsTouchTrigger) {
				TurnOn = !TurnOn;
				DrawUI();
			}
			
		}
		
		public void SetValue(bool value)
		{
			// Redraws even when value equals the current state.
			TurnOn = value;
			DrawUI();
		}
	}

}
