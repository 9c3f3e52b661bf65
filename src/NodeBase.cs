/// <summary>
/// One cell of the 9x9 board: what it holds, and the name of the ball object drawing it.
/// </summary>
public class NodeBase {
	public BallSize State;
	public BallColor Calor;
	public int BoardIdx;
	public string ObjectId;

	// For XmlSerializer.
	public NodeBase() {
	}

	public NodeBase(BallSize state) {
		State = state;
	}
}

/// <summary>
/// Small is a next ball, shown small on its cell before it grows; Big is a playable ball.
/// </summary>
public enum BallSize {
	Empty, Small, Big,
}

public enum BallColor {
	Red, Green, Blue, Yellow, Purple, Cyan, Orange,
}
