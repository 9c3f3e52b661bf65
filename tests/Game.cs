using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The stand-in engine keeps one scene for the process.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>Plays the example's scene as a user would, on a fresh save folder.</summary>
public static class Game
{
	public static string Folder;

	public static string Start (string folder = null)
	{
		Host.Clear ();
		Folder = folder ?? Directory.CreateTempSubdirectory ().FullName;
		return Output (() => { Example.Build (Folder); Host.Start (); Host.Frame (); });
	}

	/// <summary>What the stand-ins printed while it played.</summary>
	public static string Output (Action play)
	{
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter ();
		Console.SetOut (output);
		try {
			play ();
		} finally {
			Console.SetOut (console);
		}
		return output.ToString ();
	}

	public static string Run (string command)
	{
		return Output (() => Example.Command (command));
	}

	public static string Tap (int column, int row)
	{
		return Run ("tap " + (int)(10 + (column - 0.5) * 97.78) + " " + (int)(360 + (row - 0.5) * 97.78));
	}

	public const int NEW = 112, SAVE = 337, LOAD = 562, UNDO = 787;

	public static string Button (int x)
	{
		return Run ("tap " + x + " 263");
	}

	/// <summary>The board as printed, row 9 first.</summary>
	public static string[] Board ()
	{
		return Example.Render ().Split ('\n').Skip (3).Take (9).Select (line => line.Substring (4)).ToArray ();
	}

	/// <summary>The printed cell: "R " a ball, "r " a next ball, "R*" selected, ". " empty.</summary>
	public static string Cell (int column, int row)
	{
		return Board ()[9 - row].Substring (2 * (column - 1), 2);
	}

	public static int Count (Func<char, bool> look)
	{
		return string.Concat (Board ()).Count (look);
	}

	public static NodeBase Node (int column, int row)
	{
		return DataManager.Instance.Data.Board[(row - 1) * 9 + column - 1];
	}

	/// <summary>
	/// Lays out the board, row 9 first: a colour's initial is a ball, in lower case a next ball; then
	/// it is redrawn as after a load.
	/// </summary>
	public static void Set (params string[] rows)
	{
		for (int row = 9; row >= 1; row--) {
			for (int column = 1; column <= 9; column++) {
				char look = rows[9 - row][column - 1];
				NodeBase node = Node (column, row);
				node.State = look == '.' ? BallSize.Empty : char.IsUpper (look) ? BallSize.Big : BallSize.Small;
				node.Calor = Enum.GetValues<BallColor> ().FirstOrDefault (c => c.ToString ()[0] == char.ToUpper (look));
			}
		}
		DataManager.Instance.Data.CBList.Clear ();
		GameObject.Find ("GameManager").SendMessage ("DrawBoard", null, SendMessageOptions.DontRequireReceiver);
	}

	public const string EMPTY = ".........";
}
