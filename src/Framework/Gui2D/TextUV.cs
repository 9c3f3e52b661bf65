using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Framework.Gui2D
{
	[RequireComponent(typeof(MeshFilter))]
	[RequireComponent(typeof(MeshCollider))]
	[RequireComponent(typeof(MeshRenderer))]
	/// <summary>
	/// Text UV. A mesh includes UV draw a text, this class would draw UV string image out.
	/// </summary>
	public class TextUV : MonoBehaviour
	{
		public string Text;
		public TextAlign Alignment = TextAlign.Center;
		public TextAsset FileConfig;
		/// <summary>
		/// Keyed by character code; each glyph shares the configured line height.
		/// </summary>
		private Dictionary<int, Base.UVZone> _db = new Dictionary<int, Base.UVZone>();
		private Vector2 _spaceSize;
		private bool _isInit = false;
		
		private void Awake()
		{
			InitConfig();
		}
		
		private void Start()
		{
			DrawUI();
		}
		
		public void SetText(string text)
		{
			if(Text != text) {
				Text = text;
				DrawUI();
			}		
		}

		/// <summary>
		/// Reads the build UV config.
		/// This fire when database need to load out.
		/// </summary>
		public void InitConfig()
		{
			Material mat = GetComponent<Renderer>().sharedMaterial;
			if(mat == null) {
				Debug.Log ("Please assign material for object first !");
				return;
			} 

			if(FileConfig == null) {
				Debug.Log("Please assign fontuv file config !");
				_isInit = false;
				return;
			}

			// The first non-comment line gives space width and height; later lines give glyphs.
			StringReader reader = new StringReader(FileConfig.text);
			if(reader == null) {
				Debug.Log ("FontUV fileconfig is empty, assign an other fileconfig.");
				_isInit = false;
				return;
			}
			
			string line = null;
			
			while((line = reader.ReadLine()) != null) {
				// check if line is comment
				if(line.StartsWith("#")) {
					continue;
				}

				// read space info
				string[] parts = line.Split(',').Select((str) =>  str.Trim()).ToArray();
				if(parts.Length >= 2) {
					// Malformed numbers throw FormatException from int.Parse rather than being
					// logged.
					_spaceSize = new Vector2(int.Parse(parts[0]), int.Parse(parts[1]));
				} else {
					Debug.Log ("Invalid config, first line must be format: \"{space_width},{space_height}\" ");
					_isInit = false;
					return;
				}
				
				break;
			}
			
			while((line = reader.ReadLine()) != null) {
				// check if line is comment
				if(line.StartsWith("#")) {
					continue;
				}

				// Glyph lines split on single spaces, so the space character itself cannot be
				// listed and is handled by the space width.
				string[] charInfo = line.Split(' ').Select ((str) => str.Trim()).ToArray();
				if(charInfo.Length < 4) {
					Debug.Log ("Invalid config, charuv config must be format: \"{char} {position_x} {position_y} {width}\"");
					continue;
				}
				char key = charInfo[0][0];
				Vector2 baseKey = new Vector2(int.Parse(charInfo[1]), int.Parse(charInfo[2]));	// base
				int width = int.Parse(charInfo[3]);
				Base.ImageZone imageZone = new Base.ImageZone(baseKey, width, (int)_spaceSize.y);	// real imagezone
				// A repeated character overwrites its earlier entry.
				_db[key] = imageZone.getUVZone(mat);
			}

			_isInit = true;
		}

		/// <summary>
		/// Total uv width of a text.
		/// Everything is calculate is inside the UV space which are divided by texture width and height.
		/// </summary>
		/// <returns></returns>
		/// <param name="text">Text.</param>
		public float GetUVLength (string text)
		{
			float len = 0;
			float originTextureWidth = GetComponent<Renderer>().sharedMaterial.mainTexture.width;

			for(int i=0; i < text.Length; i++) {
				int key = text[i];	// char indexing
				// Spaces add the configured space width; unknown characters add nothing.
				if(key == ' ') {
					len += _spaceSize.x / originTextureWidth;
					continue;
				}
				
				try {
					Base.UVZone uv = _db[key];
					if(uv != null) {
						len += uv.width;
					}
				} catch(KeyNotFoundException knfEx) {
					Debug.Log ("Exception: " + knfEx.StackTrace);
				}
			}
			return len;
		}
		

		/// <summary>
		/// Draws UV for text.
		/// </summary>
		public void DrawUI ()
		{
			Material mat = GetComponent<Renderer>().sharedMaterial;
			if(mat == null) {
				Debug.Log ("Please assign material for object first !");
				return;
			}

			if(_isInit == false) {
				Debug.Log ("Please initialize fontuv database first !");
				return;
			}

			// Mesh X is normalised by this length, so every glyph width is a fraction of the whole
			// text.
			float uvLen = GetUVLength(Text);	// assume it equals width.
			// Line height in texture-width units, as uvLen is, so the glyph aspect holds on any texture.
			float uvSpaceHeight = _spaceSize.y / mat.mainTexture.width;
			// Keeps the glyph aspect: uvLen 0.25 over line height 0.05 at Y scale 1 gives width 5.
			float transformWidth = uvLen / uvSpaceHeight * transform.localScale.y;

			switch (Alignment) {
			// Shifts the centre so the left edge stays put as width changes; Right keeps the right
			// edge. Each redraw moves position again.
			case TextAlign.Left:
				transform.position += new Vector3( (transformWidth - transform.localScale.x)/2, 0, 0);
				break;
			case TextAlign.Right :
				transform.position += new Vector3((transform.localScale.x - transformWidth)/2, 0, 0);
				break;
			default:
				break;
			}

			// resize new scale
			transform.localScale = new Vector3(transformWidth,
			                                   transform.localScale.y,
			                                   transform.localScale.z);

			// One quad slot per character; space and unknown-character slots stay zero and draw nothing.
			int vertexCount = Text.Length;

			Vector3[] vertices = new Vector3[vertexCount * 4];
			Vector2[] uvs = new Vector2[vertexCount * 4];
			int[] triangles = new int[vertexCount * 6];
			Vector3[] normals = new Vector3[vertexCount * 4];
				
			Vector3 centroid = new Vector3 (0.5f, 0.5f, 0);
			Vector3 cursor = Vector3.zero;

			for(int i=0; i<vertexCount; i++) {
				int key = Text[i];	// char index
				if(key == ' ') {
					cursor += new Vector3(_spaceSize.x / mat.mainTexture.width / uvLen, 0, 0);
					continue;
				}
				
				// A character missing from the font draws nothing, as GetUVLength counts nothing for it.
				Base.UVZone uv;	// four uv point
				if(!_db.TryGetValue(key, out uv)) {
					continue;
				}
				float width = uv.width / uvLen;

				// zone
				vertices[i*4 + 0] = cursor - centroid;
				vertices[i*4 + 1] = cursor + new Vector3(width, 1, 0) - centroid;
				vertices[i*4 + 2] = cursor + new Vector3(width, 0, 0) - centroid;
				vertices[i*4 + 3] = cursor + new Vector3(0, 1, 0) - centroid;

				cursor += new Vector3(width, 0, 0);
					
				triangles[i*6 + 0] = i*4;
				triangles[i*6 + 1] = i*4 + 1;
				triangles[i*6 + 2] = i*4 + 2;
				triangles[i*6 + 3] = i*4 + 1;
				triangles[i*6 + 4] = i*4;
				triangles[i*6 + 5] = i*4 + 3;
				
				normals[i*4 + 0] = Vector3.back;
				normals[i*4 + 1] = Vector3.back;
				normals[i*4 + 2] = Vector3.back;
				normals[i*4 + 3] = Vector3.back;

				Vector2[] uvPoints = uv.getUVPoints ();
				uvs[i*4 + 0] = uvPoints[0];
				uvs[i*4 + 1] = uvPoints[1];
				uvs[i*4 + 2] = uvPoints[2];
				uvs[i*4 + 3] = uvPoints[3];
			}
			
			Mesh mesh = new Mesh();
			mesh.Clear ();
			mesh.vertices = vertices;
			mesh.triangles = triangles;
			mesh.normals = normals;
			mesh.uv = uvs;

			
			// Replaces the mesh on every redraw; the one it replaces is destroyed.
			Destroy(gameObject.GetComponent<MeshFilter>().mesh);
			gameObject.GetComponent<MeshFilter>().mesh = mesh;
		}
	}

	public enum TextAlign {
		Left, Right, Center, Justified,	
	}
}
