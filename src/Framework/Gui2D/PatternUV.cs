/*
 * Repeats one texture zone across a unit quad centered on the object, patternSize.x times across
 * and patternSize.y times up. Each tile gets its own four vertices and UVs. A fractional count
 * leaves a narrower last tile, which gets a matching cut of the zone so the image is cropped
 * there, not squeezed.
 */
using UnityEngine;


namespace Framework.Gui2D
{
	[RequireComponent(typeof(MeshCollider))]
	[RequireComponent(typeof(MeshRenderer))]
	[RequireComponent(typeof(MeshFilter))]
	public class PatternUV : MonoBehaviour
	{
		public Base.ImageZone patternZoneInfo;	// source zone
		public Vector2 patternSize = new Vector2(1, 1);

		private void Start()
		{
			DrawUI();
		}
		
		public void DrawUI()
		{
			Material mat = GetComponent<Renderer> ().sharedMaterial;
			if(mat == null) {
				Debug.Log ("Please assign material for object first !");
				return;
			}
			
			
			Vector3 centroid = new Vector3 (0.5f, 0.5f, 0);
			// A fractional tile count rounds up, so 2.5 gives 3 columns.
			int col = (int)patternSize.x < patternSize.x ? (int)patternSize.x + 1 : (int)patternSize.x;
			int row = (int)patternSize.y < patternSize.y ? (int)patternSize.y + 1 : (int)patternSize.y;
			// One tile's size in quad space; a count of 2.5 gives 0.4.
			float uXSize = 1.0f / patternSize.x;
			float uYSize = 1.0f / patternSize.y;
			
			Vector3[] vertices = new Vector3[col * row * 4];
			Vector2[] uvs = new Vector2[col * row * 4];
			int[] triangles = new int[col * row * 6];
			Vector3[] normals = new Vector3[col * row * 4];
			
			Base.UVZone saveUVZone = patternZoneInfo.getUVZone(mat);
			
			for(int y = 0; y < row; ++y) {
				for(int x = 0; x < col; ++x) {
					// 1 image to a slot.
					float parW = uXSize * (x + 1) > 1.0f ? 1.0f - uXSize * x : uXSize;
					// Like parW, this gives the last tile only what remains of the quad: for
					// column 2 of 2.5, 0.4 * 3 > 1, so parW = 1 - 0.8 = 0.2.
					float parH = uYSize * (y + 1) > 1.0f ? 1.0f - uYSize * y : uYSize;
					// Corners run base, opposite, right, then top, the same order as the UV
					// points. They are shifted by the centroid so the quad spans -0.5 to 0.5.
					vertices [(y * col + x) * 4] = new Vector3 (uXSize * x, uYSize * y, 0) - centroid;	// center vertex
					vertices [(y * col + x) * 4 + 1] = new Vector3 (uXSize * x + parW, uYSize * y + parH, 0) - centroid;
					vertices [(y * col + x) * 4 + 2] = new Vector3 (uXSize * x + parW, uYSize * y, 0) - centroid;
					vertices [(y * col + x) * 4 + 3] = new Vector3 (uXSize * x, uYSize * y + parH, 0) - centroid;
					
					triangles [(y * col + x) * 6] = (y * col + x) * 4;
					triangles [(y * col + x) * 6 + 1] = (y * col + x) * 4 + 1;
					triangles [(y * col + x) * 6 + 2] = (y * col + x) * 4 + 2;
					triangles [(y * col + x) * 6 + 3] = (y * col + x) * 4 + 1;
					triangles [(y * col + x) * 6 + 4] = (y * col + x) * 4;
					triangles [(y * col + x) * 6 + 5] = (y * col + x) * 4 + 3;

					normals[(y*col + x) * 4] = Vector3.back;
					normals[(y*col + x) * 4 +1] = Vector3.back;
					normals[(y*col + x) * 4 +2] = Vector3.back;
					normals[(y*col + x) * 4 +3] = Vector3.back;

					Base.UVZone uvZone = saveUVZone;
					if(parW != uXSize || parH != uYSize) {
						// The cut keeps the zone's base and shrinks its pixel size by the tile's
						// fraction, so a 64 px wide zone on a tile with parW/uXSize 0.5 samples 32
						// px.
						Base.ImageZone cutInfo = new Base.ImageZone(patternZoneInfo.BasePosition, (int)(patternZoneInfo.width * (parW / uXSize)), (int)(patternZoneInfo.height * (parH / uYSize)));
						uvZone = cutInfo.getUVZone(mat);
					}
					uvs[(y * col + x) * 4] = uvZone.getUVPoint(0);
					uvs[(y * col + x) * 4 + 1] = uvZone.getUVPoint(1);
					uvs[(y * col + x) * 4 + 2] = uvZone.getUVPoint(2);
					uvs[(y * col + x) * 4 + 3] = uvZone.getUVPoint(3);
					
				}
			}
			
			Mesh mesh = new Mesh();
			mesh.Clear ();
			mesh.vertices = vertices;
			mesh.triangles = triangles;
			mesh.normals = normals;
			mesh.uv = uvs;
			
			gameObject.GetComponent<MeshFilter>().mesh = mesh;
		}
	}
}
