using System.Linq;
using UnityEngine;
using Framework.Gui2D;
using Framework.Util;
using Xunit;
using static Game;

/// <summary>The jobs, through the example's scene and loop.</summary>
public class PlayTests
{
	public PlayTests () { Start (); }

	[Fact]
	public void StartsANewBoardAndResumesTheSavedOne ()
	{
		Assert.Equal (5, Count (char.IsUpper));
		Assert.Equal (3, Count (char.IsLower));
		// A new game shows five balls and three next balls, and the preview lists three colour
		// initials.
		Assert.Matches ("next [A-Z] [A-Z] [A-Z] ", Example.Render ());
		string[] board = Board ();
		// Restarting on the same folder must bring back the exact board, with no explicit save.
		Start (Folder);
		Assert.Equal (board, Board ());
	}

	[Fact]
	public void TapSelectsABallAndAnotherBallTakesOver ()
	{
		Set ("R........", "G........", EMPTY, EMPTY, EMPTY, EMPTY, EMPTY, EMPTY, EMPTY);
		Tap (1, 9);
		Assert.Equal ("R*", Cell (1, 9));
		// Each bounce frame's mesh is destroyed when the next replaces it, the last with the ball.
		MeshFilter filter = GameObject.Find (Node (1, 9).ObjectId).GetComponent<MeshFilter> ();
		Mesh frame = filter.mesh;
		Run ("wait 1");
		// A second of waiting replaces the bounce frame, and Unity's overloaded == reports the
		// destroyed mesh as null.
		Assert.True (frame == null && filter.mesh != null);
		Tap (1, 8);
		Assert.Equal ("R ", Cell (1, 9));
		Assert.Equal ("G*", Cell (1, 8));
		frame = filter.mesh;
		Set (EMPTY, EMPTY, EMPTY, EMPTY, EMPTY, EMPTY, EMPTY, EMPTY, EMPTY);
		// Clearing the board destroys the selected ball together with its last frame.
		Assert.True (frame == null);
	}

	[Fact]
	public void MovesAlongAPathAndRefusesAWalledInCell ()
	{
		Set (".......B.", "........B", EMPTY, EMPTY, EMPTY, EMPTY, EMPTY, EMPTY, "R........");
		Tap (1, 1);
		// Cell (9,9) is closed off by the blue balls at (8,9) and (9,8), so this move is refused.
		Assert.Contains ("[sound] au_cantmove", Tap (9, 9));
		Assert.Equal ("R ", Cell (1, 1));
		Tap (1, 1);
		Assert.Contains ("[sound] au_mov", Tap (5, 5));
		Assert.NotEqual ("R ", Cell (1, 1));
		Assert.Equal ("R ", Cell (5, 5));
	}

	[Fact]
	public void ALineMadeByAMoveIsRemovedAndScored ()
	{
		Set (EMPTY, EMPTY, EMPTY, EMPTY, EMPTY, EMPTY, "....R....", EMPTY, "RRRR.....");
		Tap (5, 3);
		// Moving the fifth red ball in completes row 1, which is emptied and scores 5, and undo is
		// then off.
		Assert.Contains ("[sound] au_destroy", Tap (5, 1));
		Assert.Equal (EMPTY.Replace (".", ". "), Board ()[8]);
		Assert.Contains ("score 5 ", Example.Render ());
		Assert.False (GameObject.Find ("UndoBtn").GetComponent<ToggleUV> ().TurnOn);
	}

	[Fact]
	public void NextBallsGrowAfterAMoveAndThePreviewFollows ()
	{
		Set ("......bgy", EMPTY, EMPTY, EMPTY, EMPTY, EMPTY, EMPTY, EMPTY, "R........");
		Tap (1, 1);
		Tap (2, 1);
		// The three next balls in row 9 grow into full balls. Three new next balls appear, and
		// their colours match the preview in board order starting from row 1.
		Assert.Equal ("B G Y ", Board ()[0].Substring (12));
		Assert.Equal (3, Count (char.IsLower));
		string next = string.Concat (DataManager.Instance.NextBalls.Select (n => n.Calor.ToString ()[0] + " "));
		Assert.Contains ("next " + next + "\n", Example.Render ());
		Assert.Equal (next.ToLower ().Replace (" ", ""), string.Concat (string.Concat (Board ().Reverse ()).Where (char.IsLower)));
	}

	[Fact]
	public void UndoPutsBackTheLastMoveOnlyOnce ()
	{
		Set (EMPTY, EMPTY, EMPTY, EMPTY, EMPTY, EMPTY, EMPTY, EMPTY, "R.......G");
		Tap (1, 1);
		Tap (1, 2);
		string[] afterFirst = Board ();
		Tap (9, 1);
		Tap (9, 2);
		Button (UNDO);
		Assert.Equal (afterFirst, Board ());
		// Undo goes back one move and turns itself off, so the second press changes nothing.
		Assert.False (GameObject.Find ("UndoBtn").GetComponent<ToggleUV> ().TurnOn);
		Button (UNDO);
		Assert.Equal (afterFirst, Board ());
	}

	[Fact]
	public void AFullBoardEndsTheGameAndNewStartsAfresh ()
	{
		// Seven colours, shifted two places per row, fill the board. Only (1,1) is cleared, so the
		// single move is from (2,1) into that gap.
		string[] rows = Enumerable.Range (0, 9).Select (r => string.Concat (Enumerable.Range (0, 9).Select (c => "RGBYPCO"[(c + 2 * (8 - r)) % 7]))).ToArray ();
		rows[8] = "." + rows[8].Substring (1);
		Set (rows);
		DataManager.Instance.Data.PlayScore = 7;
		Tap (2, 1);
		Tap (1, 1);
		Assert.Contains ("OverBox: game over, score 7\n", Example.Render ());
		Button (NEW);
		Assert.DoesNotContain ("OverBox", Example.Render ());
		Assert.Contains ("best 7  score 0", Example.Render ());
		Assert.Equal (5, Count (char.IsUpper));
	}

	[Fact]
	public void LoadWithNothingSavedKeepsTheGameAndSaveThenLoadBringsItBack ()
	{
		string[] board = Board ();
		// With nothing saved the board is untouched, and after a save, loading undoes the Set.
		Assert.Contains ("No game saved in the slot", Button (LOAD));
		Assert.Equal (board, Board ());
		Button (SAVE);
		Set (EMPTY, EMPTY, EMPTY, EMPTY, EMPTY, EMPTY, EMPTY, EMPTY, "R........");
		Button (LOAD);
		Assert.Equal (board, Board ());
	}

	[Fact]
	public void TheTimerCountsPlayedTime ()
	{
		Run ("wait 61");
		Assert.Contains ("time 01:01", Example.Render ());
	}

	[Fact]
	public void EscapeShowsAndHidesTheExitBoxAndTheBackKeyGoesToStartApp ()
	{
		Assert.Contains ("[ads] StartApp back ad shown", Run ("key escape"));
		Assert.Contains ("ExitBox shown", Example.Render ());
		Assert.Contains ("[app] the game quits", Run ("key escape"));
		Assert.DoesNotContain ("ExitBox", Example.Render ());
		Assert.True (Host.QuitRequested);
	}

	[Fact]
	public void AdsAlternateBetweenTheNetworks ()
	{
		Assert.Contains ("AdMob interstitial", Start ());
		string ads = Run ("wait 180");
		// Substring(6) drops the "[ads] " prefix and LastIndexOf drops the last word, leaving the
		// network and the ad kind.
		Assert.Equal (new[] { "AdMob banner", "StartApp banner", "StartApp interstitial" }, ads.Split ('\n').Where (l => l.StartsWith ("[ads]")).Select (l => l.Substring (6, l.LastIndexOf (' ') - 6)));
		Assert.Contains ("AdMob interstitial", Run ("wait 180"));
	}

	[Fact]
	public void ASoundPlaysByNameAndAMissingOneIsSilent ()
	{
		AudioManager audio = GameObject.Find ("AudioManager").GetComponent<AudioManager> ();
		Assert.Equal ("[sound] au_destroy\n", Output (() => audio.PlaySound ("au_destroy")));
		Assert.Equal ("", Output (() => audio.PlaySound ("au_none")));
	}

	[Fact]
	public void APressReachesTheButtonUnderItAndAReleaseOffItIsAnExit ()
	{
		string[] board = Board ();
		ButtonUV button = GameObject.Find ("NewBtn").GetComponent<ButtonUV> ();
		Host.Press (NEW, 263);
		Assert.Equal (ButtonStatus.Pressed, button.State);
		// Releasing far from the button resets it without firing it, so the board is unchanged.
		Host.Release (450, 1500);
		Assert.Equal (ButtonStatus.Normal, button.State);
		Assert.Equal (board, Board ());
	}
}
