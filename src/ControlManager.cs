/*
 * Lays out the board, the four info panels and four buttons from the camera's view size, then runs
 * play through DataManager.Instance. DrawBoard rebuilds one ball object per board node, and
 * touches routed to TouchBall either select a big ball or move the selected one along a path.
 * ieMovingOnPath animates the move, commits it, then scores or spawns new balls and checks for
 * game end. Each node's ObjectId is its scene object's name, so GameObject.Find can reach a node's
 * ball only after DrawBoard has run. Panels are updated by SendMessage to named child objects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ControlManager : MonoBehaviour {
	public GameObject ArchiInfo;
	public GameObject ScoreInfo;
	public GameObject TimerInfo;
	public GameObject NextInfo;
	public GameObject NewBtn;
	public GameObject SaveBtn;
	public GameObject LoadBtn;
	public GameObject UndoBtn;
	public GameObject BoardBG;
	public GameObject CellBG;
	public GameObject pBall;

	private GameObject auManager;
	private GameObject adManager;
	private float scrH;
	private float scrW;
	private float boardSize;
	/// <summary>
	/// The selected big ball, or null when nothing is selected; TouchBall sets it and TouchBall,
	/// Undo and a started move clear it.
	/// </summary>
	private NodeCtrl ncBallTouch;
	private NodeCtrl ncBallTarget;
	/// <summary>
	/// Caps the board width at 10 world units on wide screens.
	/// </summary>
	private float maxBoardSize = 10f;
	private Vector2 infoSize = new Vector2(3.9f, 1.2f);
	private Vector2 btnSize = new Vector2(1.5f, 1f);

	private static string TAG_BALL = "BALL";

	void Awake() {
		// Orthographic size is half the visible height, so scrH is the full height and scrW
		// follows the screen's aspect ratio.
		scrH = Camera.main.orthographicSize * 2f;
		scrW = scrH * Screen.width / Screen.height;
		boardSize = scrW > maxBoardSize ? maxBoardSize : scrW;
		BoardBG.transform.localScale = new Vector3(16f, boardSize, 0.01f);
		CellBG.transform.localScale = new Vector3(boardSize, boardSize, 0.01f) - new Vector3(0.2f, 0.2f, 0f);

		// The space above the board, less two panel rows, is split into three equal gaps; the
		// width left after two panels is split into four margins, and after four buttons into
		// eight gaps.
		float infoGap = ((scrH - boardSize) / 2f - 2f * infoSize.y) / 3f;
		float infoMargin = (scrW - 2f * infoSize.x) / 4f;
		float btnGap = (scrW - 4f * btnSize.x) / 8f;
		float infoX = infoMargin + infoSize.x / 2f;
		float nextRowY = boardSize / 2f + infoGap + infoSize.y / 2f;
		float topRowY = boardSize / 2f + 2f * infoGap + 3f * infoSize.y / 2f;
		ArchiInfo.transform.localPosition = new Vector3(-infoX, topRowY, 0f);
		NextInfo.transform.localPosition = new Vector3(-infoX, nextRowY, 0f);
		ScoreInfo.transform.localPosition = new Vector3(infoX, topRowY, 0f);
		TimerInfo.transform.localPosition = new Vector3(infoX, nextRowY, 0f);

		float btnY = boardSize / 2f + infoGap + btnSize.y / 2f;
		// With scrW 8, btnGap is (8 - 6) / 8 = 0.25, so buttons centre at ±1 and ±3; the outer one
		// spans 2.25 to 3.75, ending one gap from the edge at 4.
		float innerBtnX = btnGap + btnSize.x / 2f;
		float outerBtnX = 3f * btnGap + 3f * btnSize.x / 2f;
		NewBtn.transform.localPosition = new Vector3(-outerBtnX, -btnY, 0f);
		SaveBtn.transform.localPosition = new Vector3(-innerBtnX, -btnY, 0f);
		LoadBtn.transform.localPosition = new Vector3(innerBtnX, -btnY, 0f);
		UndoBtn.transform.localPosition = new Vector3(outerBtnX, -btnY, 0f);

		// Both objects are found by name, so the scene must contain them before Awake runs.
		auManager = GameObject.Find("AudioManager");
		adManager = GameObject.Find("AdsManager");
	}

	void Start() {
		LoadAuto();
	}

	public void ResetGame() {
		DataManager.Instance.Initialize();
		DrawBoard();
		// Puts the game-over box back at z 10, undoing the z -5 it gets when a game ends.
		GameObject.Find("OverBox").transform.localPosition = new Vector3(0f, 0f, 10f);
	}

	public void LoadAuto() {
		DataManager.Instance.LoadAuto();
		DrawBoard();
	}

	public void LoadSlot() {
		DataManager.Instance.LoadSlot();
		DrawBoard();
	}

	public void SaveSlot() {
		DataManager.Instance.SaveSlot();
	}

	void DrawBoard() {
		// Every tagged ball is destroyed first so the board never holds two objects for one node.
		foreach (GameObject ball in GameObject.FindGameObjectsWithTag(TAG_BALL)) {
			Destroy(ball);
		}

		foreach (NodeBase node in DataManager.Instance.Data.Board) {
			Vector2 boardPos = DataManager.Instance.GetNodePos(node.BoardIdx);
			Vector3 realPos = transferRealPos(boardPos);
			GameObject obj = (GameObject)Instantiate(pBall, realPos, Quaternion.identity);
			obj.tag = TAG_BALL;
			// The node stores its object's instance id, and the object is named with it, which is
			// how later code finds a node's ball by name.
			node.ObjectId = obj.GetInstanceID().ToString();
			obj.name = node.ObjectId;
			// One cell is a ninth of the inner area, which is boardSize less 0.2 as for CellBG.
			obj.transform.localScale = new Vector3((boardSize - 0.2f) / 9f, (boardSize - 0.2f) / 9f, 0.01f);
			obj.SendMessage("InitUI", node, SendMessageOptions.DontRequireReceiver);
		}

		// The timer is started by name so that this named stop can end the previous run before a
		// new one starts.
		StopCoroutine("ieTimer");
		StartCoroutine("ieTimer");
		UpdateScoreUI();
		UpdateNextBall();
		UpdateArchiveUI();
		UpdateUndoUI(DataManager.Instance.Data.CBList.Count > 0);
	}

	public void TouchBall(NodeCtrl ctrl) {
		// Touching a big ball selects it, moving the highlight off any earlier selection; touching
		// it again while selected does nothing.
		if (ctrl.Node.State == BallSize.Big) {
			if (ctrl != ncBallTouch) {
				if (ncBallTouch != null) {
					ncBallTouch.gameObject.SendMessage("StopBoundUI", null, SendMessageOptions.DontRequireReceiver);
				}
				ncBallTouch = ctrl;
				ncBallTouch.gameObject.SendMessage("StartBoundUI", null, SendMessageOptions.DontRequireReceiver);
			}
		}
		else {
			if (ncBallTouch == null) {
				return;
			}
			// Any other touch is a move target; the selection is cleared before the move starts so
			// a touch during the animation starts fresh.
			List<NodeBase> path = DataManager.Instance.FindSortestPath(ncBallTouch.Node, ctrl.Node);
			ncBallTouch.gameObject.SendMessage("StopBoundUI", null, SendMessageOptions.DontRequireReceiver);
			ncBallTouch = null;
			StartCoroutine("ieMovingOnPath", path);
		}
	}

	public void Undo() {
		if (ncBallTouch != null) {
			ncBallTouch.gameObject.SendMessage("StopBoundUI", null, SendMessageOptions.DontRequireReceiver);
			ncBallTouch = null;
		}
		// Each node Undo returns is redrawn through its named object; undo is then disabled, so
		// only one step can be taken back.
		foreach (NodeBase node in DataManager.Instance.Undo()) {
			GameObject.Find(node.ObjectId).SendMessage("DrawUI", null, SendMessageOptions.DontRequireReceiver);
		}
		UpdateNextBall();
		UpdateUndoUI(false);
	}

	IEnumerator ieMovingOnPath(List<NodeBase> path) {
		// An empty path means no route, so only a sound is played.
		if (path.Count == 0) {
			PlaySound("au_cantmove");
			yield break;
		}

		PlaySound("au_mov");
		// A temporary big ball of the same Calor is drawn at z -0.02, in front of board balls at
		// -0.01, to travel along the path.
		Vector2 boardPos = DataManager.Instance.GetNodePos(path[0].BoardIdx);
		Vector3 objPos = transferRealPos(boardPos, -0.02f);
		GameObject obj = (GameObject)Instantiate(pBall, objPos, Quaternion.identity);
		obj.transform.localScale = new Vector3((boardSize - 0.2f) / 9f, (boardSize - 0.2f) / 9f, 0.01f);
		NodeBase node = new NodeBase(BallSize.Big);
		node.Calor = path[0].Calor;
		obj.SendMessage("InitUI", node, SendMessageOptions.DontRequireReceiver);

		NodeBase fNode = path[0];
		NodeBase tNode = path[path.Count - 1];
		// The data is moved before the source cell redraws, so that cell shows the state after the
		// move while the temporary ball travels.
		DataManager.Instance.MoveBall(fNode, tNode);
		GameObject.Find(fNode.ObjectId).SendMessage("DrawUI", null, SendMessageOptions.DontRequireReceiver);

		float timer = 0f;
		float fps = 50f;
		int i = 1;
		// Each step waits until 1/50 s has built up, and the surplus carries over; after a 0.05 s
		// frame, 0.03 s remains, so the next step goes without waiting.
		while (i < path.Count) {
			Vector2 bPos = DataManager.Instance.GetNodePos(path[i].BoardIdx);
			Vector3 oPos = transferRealPos(bPos, -0.02f);
			while (timer < 1f / fps) {
				yield return null;
				timer += Time.deltaTime;
			}
			timer -= 1f / fps;
			obj.transform.localPosition = oPos;
			i++;
		}

		GameObject.Find(tNode.ObjectId).SendMessage("DrawUI", null, SendMessageOptions.DontRequireReceiver);
		Destroy(obj);

		// A line scored by the moved ball disables undo; otherwise new balls are made, checked for
		// a score one step later, and undo is enabled.
		if (DataManager.Instance.UpdateScore(tNode)) {
			PlaySound("au_destroy");
			UpdateScoreUI();
			UpdateUndoUI(false);
		}
		else {
			List<NodeBase> nodes = DataManager.Instance.MakeBall(fNode, tNode);
			foreach (NodeBase n in nodes) {
				GameObject.Find(n.ObjectId).SendMessage("DrawUI", null, SendMessageOptions.DontRequireReceiver);
			}
			yield return new WaitForSeconds(1f / fps);

			if (DataManager.Instance.UpdateScore(null)) {
				PlaySound("au_destroy");
				UpdateScoreUI();
			}
			UpdateNextBall();
			UpdateUndoUI(true);

			// With at most one node left the game ends: the best score is raised if beaten, the
			// box shows the score at z -5, and the clock stops.
			if (DataManager.Instance.Data.RemainNode <= 1) {
				if (DataManager.Instance.Data.PlayScore > DataManager.Instance.Data.MaxScore) {
					DataManager.Instance.Data.MaxScore = DataManager.Instance.Data.PlayScore;
				}
				GameObject overBox = GameObject.Find("OverBox");
				GameObject scoreObj = overBox.transform.Find("Message").gameObject;
				scoreObj.SendMessage("SetText", DataManager.Instance.Data.PlayScore + "", SendMessageOptions.DontRequireReceiver);
				overBox.transform.localPosition = new Vector3(0f, 0f, -5f);
				StopCoroutine("ieTimer");
			}
		}
	}

	void UpdateScoreUI() {
		GameObject txtObj = ScoreInfo.transform.Find("Text").gameObject;
		txtObj.SendMessage("SetText", DataManager.Instance.Data.PlayScore + "", SendMessageOptions.DontRequireReceiver);
	}

	void UpdateArchiveUI() {
		GameObject txtObj = ArchiInfo.transform.Find("Text").gameObject;
		txtObj.SendMessage("SetText", DataManager.Instance.Data.MaxScore + "", SendMessageOptions.DontRequireReceiver);
	}

	void UpdateUndoUI(bool state) {
		UndoBtn.SendMessage("SetValue", state, SendMessageOptions.DontRequireReceiver);
	}

	void UpdateNextBall() {
		List<NodeBase> nextBalls = DataManager.Instance.NextBalls;
		// Slots SB1 to SB3 show the next balls in order; slots past the list's length show the
		// empty image.
		for (int idx = 1; idx <= 3; idx++) {
			GameObject slot = NextInfo.transform.Find("SB" + idx).gameObject;
			Framework.Gui2D.ImageUV image = slot.GetComponent<Framework.Gui2D.ImageUV>();
			if (idx <= nextBalls.Count) {
				image.imageZoneInfo = UVAssistant.Instance.GetNormalZone(nextBalls[idx - 1].Calor);
			}
			else {
				image.imageZoneInfo = UVAssistant.Instance.GetEmptyZone();
			}
			image.DrawUI();
		}
	}

	public void PlaySound(string name) {
		auManager.SendMessage("PlaySound", name, SendMessageOptions.DontRequireReceiver);
	}

	IEnumerator ieTimer() {
		GameObject txtObj = TimerInfo.transform.Find("Text").gameObject;
		while (true) {
			// Adds each frame's time until the coroutine is stopped by name.
			DataManager.Instance.Data.Timer += Time.deltaTime;
			txtObj.SendMessage("SetText", DataManager.Instance.GetTimer(), SendMessageOptions.DontRequireReceiver);
			yield return null;
		}
	}

	Vector3 transferRealPos(Vector2 boardPos) {
		// Both sides reduce to (x - 5) cell widths from the centre; with boardSize 9.2 a cell is
		// 1, so x 1 gives -4 and x 9 gives 4.
		Vector3 pos = new Vector3((2f * boardPos.x - 1f) * (boardSize - 0.2f) / 18f, (2f * boardPos.y - 1f) * (boardSize - 0.2f) / 18f, -0.01f);
		return pos - new Vector3((boardSize - 0.2f) / 2f, (boardSize - 0.2f) / 2f, 0f);
	}

	Vector3 transferRealPos(Vector2 boardPos, float zPos) {
		Vector3 pos = new Vector3((2f * boardPos.x - 1f) * (boardSize - 0.2f) / 18f, (2f * boardPos.y - 1f) * (boardSize - 0.2f) / 18f, zPos);
		return pos - new Vector3((boardSize - 0.2f) / 2f, (boardSize - 0.2f) / 2f, 0f);
	}

	public void OnKeyEscape() {
		GameObject exitBox = GameObject.Find("ExitBox");
		// Escape toggles the exit box between z 10 and z -6 by the sign of its current z.
		if (exitBox.transform.localPosition.z > 0f) {
			exitBox.transform.localPosition = new Vector3(0f, 0f, -6f);
		}
		else {
			exitBox.transform.localPosition = new Vector3(0f, 0f, 10f);
		}
	}
}
