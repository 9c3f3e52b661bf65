/*
 * Draws one board cell as a quad whose UVs pick a region of the material's atlas, chosen by
 * UVAssistant from Node.State and Node.Calor. ControlManager drives it through SendMessage with
 * InitUI, DrawUI, StartBoundUI and StopBoundUI, and a touch release sends this component to the
 * GameManager object's TouchBall. Each redraw replaces the filter's mesh through GetMesh, which
 * destroys the one before; OnDestroy frees the last. While isBound is set, a coroutine cycles the
 * Calor's animation frames.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshCollider))]
public class NodeCtrl : MonoBehaviour {
	public NodeBase Node;
	
	private GameObject gaManager;
	private GameObject auManager;	
	/// <summary>
	/// Animation frames filled by StartBoundUI and read by ieBoundUI.
	/// </summary>
	private List<Framework.Base.UVZone> uvs;
	private bool isBound = false;
	private int fIdx = 0;
	/// <summary>
	/// Frames per second of the selection animation, about 0.154 s a frame.
	/// </summary>
	private float fps = 6.5f;
	/// <summary>
	/// Seconds the destroy image shows before ieDestroyUI redraws the node.
	/// </summary>
	private float delay = 0.05f;

	void Awake() {
		gaManager = GameObject.Find("GameManager");
		auManager = GameObject.Find("AudioManager");
		uvs = new List<Framework.Base.UVZone>();
	}
	
	public void DrawUI() {
		// sharedMaterial is read only to compute UV rectangles for the atlas; each draw builds a
		// new mesh in place of the last.
		Material m = renderer.sharedMaterial;
		if (m == null) {
			Debug.Log("ERR: Chua thiet lap vat lieu cho doi tuong");
			return;
		}

		Framework.Base.ImageZone iz = null;
		if (Node.State == BallSize.Empty) {
			iz = UVAssistant.Instance.GetEmptyZone();
		}
		else {
			iz = UVAssistant.Instance.GetNormalZone(Node.Calor);
		}
		Framework.Base.UVZone uv = iz.getUVZone(m);
		Mesh mesh = GetMesh();
		mesh.uv = uv.getUVPoints();
		gameObject.GetComponent<MeshFilter>().mesh = mesh;
	}
	
	public void InitUI(NodeBase node) {
		Node = node;
		DrawUI();
	}
	
	/// <summary>
	/// A new quad for the cell; every caller puts it on the filter, so the mesh there is destroyed.
	/// </summary>
	Mesh GetMesh() {
		Destroy(gameObject.GetComponent<MeshFilter>().mesh);
		Mesh mesh = new Mesh();
		mesh.Clear();
		switch (Node.State) {
			case BallSize.Big:
				// Big and default cells draw a 0.9 quad and Small a 0.4 quad, in units of the cell
				// size set by the object's scale.
				mesh.vertices = new Vector3[] { new Vector3(-0.45f, -0.45f, 0), new Vector3(0.45f, 0.45f, 0), new Vector3(0.45f, -0.45f, 0), new Vector3(-0.45f, 0.45f, 0) };
				break;
			case BallSize.Small:
				mesh.vertices = new Vector3[] { new Vector3(-0.2f, -0.2f, 0), new Vector3(0.2f, 0.2f, 0), new Vector3(0.2f, -0.2f, 0), new Vector3(-0.2f, 0.2f, 0) };
				break;
			default:
				mesh.vertices = new Vector3[] { new Vector3(-0.45f, -0.45f, 0), new Vector3(0.45f, 0.45f, 0), new Vector3(0.45f, -0.45f, 0), new Vector3(-0.45f, 0.45f, 0) };
				break;
		}
		
		// Vertices are bottom-left, top-right, bottom-right, top-left, so both triangles share the
		// 0-1 diagonal and face the camera with back normals.
		mesh.triangles = new int[] {0,1,2,1,0,3};
		mesh.normals = new Vector3[] { Vector3.back, Vector3.back, Vector3.back, Vector3.back };
		return mesh;
	}
	
	public void StartBoundUI() {
		if (Node.State != BallSize.Empty) {
			uvs.Clear();
			Material m = renderer.sharedMaterial;
			if (m == null) {
				Debug.Log("ERR: Chua thiet lap vat lieu cho doi tuong");
				return;
			}
			
			List<Framework.Base.ImageZone> infos = UVAssistant.Instance.GetAnimateZone(Node.Calor);
			foreach (Framework.Base.ImageZone iz in infos) {
				uvs.Add(iz.getUVZone(m));
			}
			
			// The animation runs only when the Calor has frames; otherwise the cell keeps its
			// static image.
			if (uvs.Count > 0) {
				isBound = true;
				StartCoroutine(ieBoundUI());
			}
			else {
				isBound = false;
			}
		}
	}
	
	public void StopBoundUI() {
		// Clearing isBound ends the loop in ieBoundUI at its next check, and DrawUI then restores
		// the static image.
		isBound = false;
		StopCoroutine("ieBoundUI");
		DrawUI();
	}
	
	IEnumerator ieBoundUI() {
		float timer = 0;
		Mesh mesh = GetMesh();
		mesh.uv = uvs[0].getUVPoints();
		gameObject.GetComponent<MeshFilter>().mesh = mesh;
		
		while (isBound) {
			timer += Time.deltaTime;
			if (timer >= 1/fps) {
				timer -= 1/fps;
				// fIdx keeps its value across selections, so after uvs[0] is shown the cycle
				// resumes from the earlier index, wrapping at the frame count.
				fIdx++;
				if (fIdx >= uvs.Count) {
					fIdx = 0;
				}
				
				Mesh tmp = GetMesh();
				tmp.uv = uvs[fIdx].getUVPoints();
				gameObject.GetComponent<MeshFilter>().mesh = tmp;
			}
			yield return null;
		}
	}
	
	public void ShowMarkUI() {
		Mesh mesh = GetMesh();
		// Shows the mark image whatever the node's state, until the next redraw.
		Framework.Base.ImageZone iz = UVAssistant.Instance.GetMarkZone();
		Framework.Base.UVZone uv = iz.getUVZone(renderer.sharedMaterial);
		mesh.uv = uv.getUVPoints();
		gameObject.GetComponent<MeshFilter>().mesh = mesh;
	}
	
	IEnumerator ieDestroyUI(BallColor calor) {
		Mesh mesh = GetMesh();
		Framework.Base.ImageZone iz = UVAssistant.Instance.GetDestroyZone(calor);
		Framework.Base.UVZone uv = iz.getUVZone(renderer.sharedMaterial);
		mesh.uv = uv.getUVPoints();
		gameObject.GetComponent<MeshFilter>().mesh = mesh;
		
		yield return new WaitForSeconds(delay);
		DrawUI();
	}
	
	void OnDestroy() {
		Destroy(gameObject.GetComponent<MeshFilter>().mesh);
	}
	
	public void OnTouchDown(Vector3 touchPos) {
	}

	public void OnTouchUp(Vector3 touchPos) {
		gaManager.SendMessage("TouchBall", this, SendMessageOptions.DontRequireReceiver);
	}
}
