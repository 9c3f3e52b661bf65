using System.Collections.Generic;

/// <summary>
/// One game as it is saved: the board, the board before the last move (for Undo), scores and time.
/// </summary>
public class GameData {
	public List<NodeBase> Board = new List<NodeBase>();
	public List<NodeBase> CBList = new List<NodeBase>();
	public int PlayScore;
	public int MaxScore;
	public float Timer;

	/// <summary>
	/// The cells that hold no Big ball.
	/// </summary>
	public int RemainNode {
		get { return Board.FindAll(node => node.State != BallSize.Big).Count; }
	}
}
