/*
 * Calls DataManager's rules directly on a board laid out with Set, after each test starts a fresh
 * game.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Game;

/// <summary>The rules that the jobs rest on, through DataManager on the example's board.</summary>
public class RulesTests
{
	private DataManager data = DataManager.Instance;

	public RulesTests () { Start (); }

	[Fact]
	public void ThePathGoesAroundBallsAndIsShortest ()
	{
		Set (EMPTY, EMPTY, EMPTY, EMPTY, EMPTY, EMPTY, EMPTY, ".B.......", "RB.......");
		List<NodeBase> path = data.FindSortestPath (Node (1, 1), Node (3, 1));
		// Indexes run row by row from (1,1), so the path climbs to row 3 to get round the blue
		// balls at (2,1) and (2,2).
		Assert.Equal (new[] { 0, 9, 18, 19, 20, 11, 2 }, path.Select (n => n.BoardIdx));
	}

	[Fact]
	public void LinesOfFiveGoInARowAndADiagonalButFourStay ()
	{
		Set ("BBBB.....", EMPTY, "....G....", "...G.....", "..G......", ".G.......", "G........", EMPTY, "RRRRRR...");
		data.Data.CBList.Add (new NodeBase ());
		Assert.True (data.UpdateScore (null));
		// Six reds in row 1 and five greens on a diagonal score 11, the four blues stay, and the
		// dummy CBList entry is cleared.
		Assert.Equal (11, data.Data.PlayScore);
		Assert.Empty (data.Data.CBList);
		Assert.Equal ("R#", Cell (1, 1));
		Host.Play (0.1f);
		// Cleared cells print "#" until 0.1 seconds of play removes them.
		Assert.Equal (". ", Cell (1, 1));
		Assert.Equal (4, Count (char.IsUpper));
		Assert.False (data.UpdateScore (null));
	}

	[Fact]
	public void MakeBallGrowsNextBallsKeepsACoveredOneAndAddsThree ()
	{
		Set (EMPTY, EMPTY, EMPTY, "....b....", "....g....", EMPTY, EMPTY, EMPTY, "R........");
		data.MoveBall (Node (1, 1), Node (5, 5));
		List<NodeBase> changed = data.MakeBall (Node (1, 1), Node (5, 5));
		Assert.Equal (5, changed.Count);
		Assert.Equal (BallSize.Big, Node (5, 6).State);
		Assert.Equal (3, data.Data.Board.Count (n => n.State == BallSize.Big));
		Assert.Single (data.Data.Board, n => n.State == BallSize.Big && n.Calor == BallColor.Green);
		Assert.Equal (3, data.NextBalls.Count);
		// The covered green ball still ends up big exactly once, so three big balls leave 81 - 3 =
		// 78.
		Assert.Equal (78, data.Data.RemainNode);
	}
}
