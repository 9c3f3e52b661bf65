using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

/// <summary>
/// Holds the game and its rules: new games, paths, moves, next balls, lines, undo and the saves.
/// Board nodes are changed in place; only a load replaces them.
/// </summary>
public class DataManager {
	private static DataManager _instance = new DataManager();
	public static DataManager Instance { get { return _instance; } }

	public GameData Data;

	private const int SIZE = 9;
	private const int LINE = 5;
	private static string AUTO_FILE = "auto.xml";
	private static string SLOT_FILE = "slot.xml";
	private System.Random random = new System.Random();

	/// <summary>
	/// A new game of 5 balls and 3 next balls; the best score is kept.
	/// </summary>
	public void Initialize() {
		int maxScore = Data == null ? 0 : Data.MaxScore;
		Data = new GameData();
		Data.MaxScore = maxScore;
		for (int idx = 0; idx < SIZE * SIZE; idx++) {
			NodeBase node = new NodeBase(BallSize.Empty);
			node.BoardIdx = idx;
			Data.Board.Add(node);
		}
		AddBalls(5, BallSize.Big);
		AddBalls(3, BallSize.Small);
		SaveAuto();
	}

	public Vector2 GetNodePos(int boardIdx) {
		return new Vector2(boardIdx % SIZE + 1, boardIdx / SIZE + 1);
	}

	/// <summary>
	/// The shortest path through side-by-side cells that hold no Big ball, both ends included;
	/// empty when there is none.
	/// </summary>
	public List<NodeBase> FindSortestPath(NodeBase from, NodeBase to) {
		int[] prev = new int[SIZE * SIZE];
		for (int idx = 0; idx < prev.Length; idx++) {
			prev[idx] = -1;
		}
		prev[from.BoardIdx] = from.BoardIdx;
		Queue<int> queue = new Queue<int>();
		queue.Enqueue(from.BoardIdx);
		while (queue.Count > 0 && prev[to.BoardIdx] < 0) {
			int idx = queue.Dequeue();
			int x = idx % SIZE;
			int[] nexts = { x > 0 ? idx - 1 : -1, x < SIZE - 1 ? idx + 1 : -1, idx - SIZE, idx + SIZE };
			foreach (int next in nexts) {
				if (next >= 0 && next < SIZE * SIZE && prev[next] < 0 && Data.Board[next].State != BallSize.Big) {
					prev[next] = idx;
					queue.Enqueue(next);
				}
			}
		}

		List<NodeBase> path = new List<NodeBase>();
		if (prev[to.BoardIdx] >= 0) {
			for (int idx = to.BoardIdx; idx != from.BoardIdx; idx = prev[idx]) {
				path.Insert(0, Data.Board[idx]);
			}
			path.Insert(0, Data.Board[from.BoardIdx]);
		}
		return path;
	}

	/// <summary>
	/// t gets f's ball and f is emptied; the board as it was is kept for Undo.
	/// </summary>
	public void MoveBall(NodeBase f, NodeBase t) {
		Data.CBList = new List<NodeBase>();
		foreach (NodeBase node in Data.Board) {
			NodeBase copy = new NodeBase(node.State);
			copy.Calor = node.Calor;
			copy.BoardIdx = node.BoardIdx;
			Data.CBList.Add(copy);
		}
		t.State = BallSize.Big;
		t.Calor = f.Calor;
		f.State = BallSize.Empty;
	}

	/// <summary>
	/// The next balls grow (one that the move covered grows on a free cell) and up to three new
	/// next balls come; returns the nodes to redraw.
	/// </summary>
	public List<NodeBase> MakeBall(NodeBase f, NodeBase t) {
		List<NodeBase> nodes = NextBalls;
		foreach (NodeBase node in nodes) {
			node.State = BallSize.Big;
		}
		NodeBase covered = Data.CBList[t.BoardIdx];
		if (covered.State == BallSize.Small) {
			foreach (NodeBase node in AddBalls(1, BallSize.Big)) {
				node.Calor = covered.Calor;
				nodes.Add(node);
			}
		}
		nodes.AddRange(AddBalls(3, BallSize.Small));
		SaveAuto();
		return nodes;
	}

	/// <summary>
	/// Removes every line of five or more through node (or anywhere when node is null) and scores
	/// it; a removal leaves nothing to undo.
	/// </summary>
	public bool UpdateScore(NodeBase node) {
		List<NodeBase> removed = new List<NodeBase>();
		foreach (NodeBase n in Data.Board) {
			if ((node == null || n == node) && n.State == BallSize.Big) {
				AddLine(removed, n, 1, 0);
				AddLine(removed, n, 0, 1);
				AddLine(removed, n, 1, 1);
				AddLine(removed, n, 1, -1);
			}
		}

		foreach (NodeBase n in removed) {
			n.State = BallSize.Empty;
			GameObject.Find(n.ObjectId).GetComponent<NodeCtrl>().StartCoroutine("ieDestroyUI", n.Calor);
		}
		if (removed.Count > 0) {
			Data.PlayScore += removed.Count;
			Data.CBList.Clear();
			SaveAuto();
		}
		return removed.Count > 0;
	}

	void AddLine(List<NodeBase> removed, NodeBase node, int dx, int dy) {
		int x = node.BoardIdx % SIZE;
		int y = node.BoardIdx / SIZE;
		while (IsSame(node, x - dx, y - dy)) {
			x -= dx;
			y -= dy;
		}
		List<NodeBase> line = new List<NodeBase>();
		for (; IsSame(node, x, y); x += dx, y += dy) {
			line.Add(Data.Board[y * SIZE + x]);
		}
		if (line.Count >= LINE) {
			removed.AddRange(line.FindAll(n => !removed.Contains(n)));
		}
	}

	bool IsSame(NodeBase node, int x, int y) {
		if (x < 0 || y < 0 || x >= SIZE || y >= SIZE) {
			return false;
		}
		NodeBase other = Data.Board[y * SIZE + x];
		return other.State == BallSize.Big && other.Calor == node.Calor;
	}

	public List<NodeBase> NextBalls {
		get { return Data.Board.FindAll(node => node.State == BallSize.Small); }
	}

	/// <summary>
	/// Puts the board back as it was before the last move, once; returns the nodes that changed.
	/// </summary>
	public List<NodeBase> Undo() {
		List<NodeBase> nodes = new List<NodeBase>();
		foreach (NodeBase old in Data.CBList) {
			NodeBase node = Data.Board[old.BoardIdx];
			if (node.State != old.State || node.Calor != old.Calor) {
				node.State = old.State;
				node.Calor = old.Calor;
				nodes.Add(node);
			}
		}
		Data.CBList.Clear();
		SaveAuto();
		return nodes;
	}

	public string GetTimer() {
		int seconds = (int)Data.Timer;
		return string.Format("{0:00}:{1:00}", seconds / 60, seconds % 60);
	}

	public void LoadAuto() {
		Data = Load(AUTO_FILE);
		if (Data == null) {
			Initialize();
		}
	}

	public void LoadSlot() {
		GameData data = Load(SLOT_FILE);
		if (data == null) {
			Debug.Log("No game saved in the slot");
			return;
		}
		Data = data;
	}

	public void SaveSlot() {
		Save(SLOT_FILE);
	}

	void SaveAuto() {
		Save(AUTO_FILE);
	}

	GameData Load(string file) {
		string path = Path.Combine(Application.persistentDataPath, file);
		if (!File.Exists(path)) {
			return null;
		}
		using (FileStream stream = File.OpenRead(path)) {
			return (GameData)new XmlSerializer(typeof(GameData)).Deserialize(stream);
		}
	}

	void Save(string file) {
		using (FileStream stream = File.Create(Path.Combine(Application.persistentDataPath, file))) {
			new XmlSerializer(typeof(GameData)).Serialize(stream, Data);
		}
	}

	/// <summary>
	/// Up to count balls of random colours on random empty cells; fewer when fewer are free.
	/// </summary>
	List<NodeBase> AddBalls(int count, BallSize size) {
		List<NodeBase> free = Data.Board.FindAll(node => node.State == BallSize.Empty);
		List<NodeBase> added = new List<NodeBase>();
		for (int i = 0; i < count && free.Count > 0; i++) {
			NodeBase node = free[random.Next(free.Count)];
			free.Remove(node);
			node.State = size;
			node.Calor = (BallColor)random.Next(System.Enum.GetValues(typeof(BallColor)).Length);
			added.Add(node);
		}
		return added;
	}
}
