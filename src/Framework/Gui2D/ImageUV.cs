/*
 * Shows one rectangle of its material's texture on a unit quad centered on the object. The mesh is
 * rebuilt in Start, or whenever DrawUI is called after imageZoneInfo changes.
 */
using UnityEngine;

namespace Framework.Gui2D
{
	/// <summary>
	/// Image with UV.
	/// </summary>
	[RequireComponent (typeof(MeshFilter))]
	[RequireComponent (typeof(MeshCollider))]
	[RequireComponent (typeof(MeshRenderer))]
	public class ImageUV : MonoBehaviour
	{
		public Base.ImageZone imageZoneInfo;

		private Vector3[] vertices = new Vector3[] {	new Vector3 (-0.5f, -0.5f, 0),
														new Vector3 (+0.5f, +0.5f, 0),
														new Vector3 (+0.5f, -0.5f, 0),
														new Vector3 (-0.5f, +0.5f, 0)	};
		private int[] triangles = new int[] {			0, 1, 2, 
														1, 0, 3 	};
		private Vector3[] normals = new Vector3[] {		Vector3.back, 
														Vector3.back, 
														Vector3.back,
														Vector3.back };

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

			Mesh mesh = new Mesh ();
			mesh.Clear ();
			mesh.vertices = vertices;
			mesh.triangles = triangles;
			mesh.normals = normals;

			// The four UV points follow the vertex order above: base corner, opposite corner, then
			// the two remaining corners.
			mesh.uv = imageZoneInfo.getUVPoints(mat);

			// The mesh on the filter is destroyed before the new one is set, so redraws leave no
			// old mesh behind.
			Destroy (gameObject.GetComponent<MeshFilter> ().mesh);
			gameObject.GetComponent<MeshFilter> ().mesh = mesh;
		}
	}

}
