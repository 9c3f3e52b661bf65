/*
 * Runs the game without an engine scene: Build creates every object a scene would hold and sets
 * its public fields, then Main starts the behaviours, runs one frame and prints the screen. Each
 * line of standard input then becomes a command that feeds taps, the Escape key or idle time into
 * Host's fixed-step frame loop, and the screen is printed again after it. Render rebuilds that
 * text only from what the objects draw, matching each mesh's first UV against the ball atlas
 * zones, so it shows what a player would see rather than what DataManager holds. Build must run
 * before Host.Start, because Start calls Awake only on objects already in the scene.
 */
using System;
using System.Globalization;
using System.Text;
using UnityEngine;
using Framework.Base;
using Framework.Gui2D;
using Framework.Util;

/// <summary>
/// Does the engine's part for the stand-in in stubs/: builds in code the objects that the game's
/// scene would hold, sets their public fields as a scene load would, runs the frame loop, hands
/// over taps and keys read from standard input, and prints the screen as text.
/// </summary>
public static class Example
{
	// The GUI atlas, a blank placeholder texture: the font's glyphs (src/Resources/fontuv.txt)
	// lie in its top row, then the buttons, the toggle, a panel and a board cell.
	private const int GUI_SIZE = 256;

	public static void Main ()
	{
		// Saves are written under a folder named save in the working directory.
		Build ("save");
		Host.Start ();
		Host.Frame ();
		Console.Write (Render ());
		string line;
		// The loop ends on a quit request from the game, at the end of input, or on the quit
		// command.
		while (!Host.QuitRequested && (line = Console.ReadLine ()) != null && Command (line)) {
			Console.Write (Render ());
		}
	}

	/// <summary>Builds the scene, with saves going to saveFolder; Host.Start then loads it.</summary>
	public static void Build (string saveFolder)
	{
		Screen.width = 900;
		Screen.height = 1600;
		// Creating the folder here lets the game's saves open their files inside it without a
		// missing-directory error.
		Application.persistentDataPath = saveFolder;
		System.IO.Directory.CreateDirectory (saveFolder);
		Material balls = Atlas (UVAssistant.ATLAS_WIDTH, UVAssistant.ATLAS_HEIGHT);
		Material gui = Atlas (GUI_SIZE, GUI_SIZE);
		ImageZone panel = new ImageZone (0, 128, 128, 128);

		Part<Camera> ("Main Camera", null, new Vector3 (0, 0, -10), null).orthographicSize = 8;
		Part<AudioManager> ("AudioManager", null, Vector3.zero, null);
		Part<AdsManager> ("AdsManager", null, Vector3.zero, null);
		Part<StartAppBackPlugin> ("StartAppBackPlugin", null, Vector3.zero, null);
		ImageUV background = Part<ImageUV> ("Background", gui, new Vector3 (0, 0, 1), null);
		background.imageZoneInfo = panel;
		AutoPadding padding = background.gameObject.AddComponent<AutoPadding> ();
		padding.LookTop = padding.LookRight = padding.LookBottom = padding.LookLeft = true;

		// The object must be named GameManager and built before any button, because Button<T>
		// finds its message target by that name.
		ControlManager control = Part<ControlManager> ("GameManager", null, Vector3.zero, null);
		control.gameObject.AddComponent<InputManager> ();
		control.ArchiInfo = Info ("ArchiInfo", gui);
		control.ScoreInfo = Info ("ScoreInfo", gui);
		control.TimerInfo = Info ("TimerInfo", gui);
		control.NextInfo = new GameObject ("NextInfo");
		control.NextInfo.transform.localScale = new Vector3 (3.9f, 1.2f, 1);
		// SB1, SB2 and SB3 sit at x -0.25, 0 and 0.25 inside NextInfo; Render reads them back by
		// these names.
		for (int idx = 1; idx <= 3; idx++) {
			ImageUV slot = Part<ImageUV> ("SB" + idx, balls, new Vector3 ((idx - 2) * 0.25f, 0, -0.01f), control.NextInfo);
			slot.imageZoneInfo = UVAssistant.Instance.GetEmptyZone ();
			slot.transform.localScale = new Vector3 (0.2f, 0.7f, 1);
		}
		control.NewBtn = Button ("NewBtn", gui, "ResetGame");
		control.SaveBtn = Button ("SaveBtn", gui, "SaveSlot");
		control.LoadBtn = Button ("LoadBtn", gui, "LoadSlot");
		ToggleUV undo = Button<ToggleUV> ("UndoBtn", gui, "Undo");
		undo.IsTouchTrigger = false;
		undo.OnImageZone = new ImageZone (0, 64, 64, 32);
		undo.OffImageZone = new ImageZone (64, 64, 64, 32);
		control.UndoBtn = undo.gameObject;
		ImageUV board = Part<ImageUV> ("BoardBG", gui, new Vector3 (0, 0, 0.02f), null);
		board.imageZoneInfo = panel;
		control.BoardBG = board.gameObject;
		PatternUV cells = Part<PatternUV> ("CellBG", gui, new Vector3 (0, 0, 0.01f), null);
		cells.patternZoneInfo = new ImageZone (128, 128, 32, 32);
		cells.patternSize = new Vector2 (9, 9);
		control.CellBG = cells.gameObject;

		// Render reports OverBox and ExitBox only when their z drops below zero, so building them
		// at z 10 means they start hidden.
		ImageUV overBox = Part<ImageUV> ("OverBox", gui, new Vector3 (0, 0, 10), null);
		overBox.imageZoneInfo = panel;
		overBox.transform.localScale = new Vector3 (9, 9, 1);
		Text ("Message", gui, overBox.gameObject).transform.localScale = new Vector3 (1, 0.1f, 1);
		ImageUV exitBox = Part<ImageUV> ("ExitBox", gui, new Vector3 (0, 0, 10), null);
		exitBox.imageZoneInfo = panel;
		exitBox.transform.localScale = new Vector3 (8, 4, 1);

		control.pBall = Part<NodeCtrl> ("pBall", balls, Vector3.zero, null).gameObject;
		// Taking the ball out of the scene keeps Host.Start from calling its Awake and keeps Find
		// and the BALL tag search from seeing it; it only serves as the original that Instantiate
		// copies.
		Host.Prefab (control.pBall);
	}

	/// <summary>Runs one command; false when it is quit.</summary>
	public static bool Command (string line)
	{
		// Removing empty entries lets words be separated by several spaces; an empty line gives no
		// words and does nothing.
		string[] words = line.Split (new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		// With piped input the command is echoed, so the printed transcript shows what was typed.
		if (Console.IsInputRedirected) {
			Console.WriteLine ("> " + line);
		}
		if (words.Length == 3 && words[0] == "tap") {
			// A coordinate that is not a number makes float.Parse throw, which ends the program.
			float x = float.Parse (words[1], CultureInfo.InvariantCulture);
			float y = float.Parse (words[2], CultureInfo.InvariantCulture);
			// Press and Release each run one frame, then one second (64 frames at the 1/64 s step)
			// lets animations finish before the screen is printed.
			Host.Press (x, y);
			Host.Release (x, y);
			Host.Play (1);
		} else if (words.Length == 2 && words[0] == "key" && words[1] == "escape") {
			Host.Key (KeyCode.Escape);
			Host.Play (1);
		} else if (words.Length == 2 && words[0] == "wait") {
			// Play rounds the seconds to whole frames: wait 0.5 runs 32 frames.
			Host.Play (float.Parse (words[1], CultureInfo.InvariantCulture));
		} else if (words.Length == 1 && words[0] == "quit") {
			return false;
		} else if (words.Length > 0) {
			Console.WriteLine ("commands: tap X Y | key escape | wait S | quit");
		}
		return true;
	}

	/// <summary>The screen as text, read from what is drawn.</summary>
	public static string Render ()
	{
		StringBuilder screen = new StringBuilder ();
		screen.AppendFormat ("best {0}  score {1}  time {2}\nnext ", Text ("ArchiInfo"), Text ("ScoreInfo"), Text ("TimerInfo"));
		for (int idx = 1; idx <= 3; idx++) {
			screen.Append (Look (GameObject.Find ("SB" + idx)));
		}
		screen.Append ("\n    1 2 3 4 5 6 7 8 9\n");
		string[,] cells = new string[9, 9];
		foreach (GameObject ball in GameObject.FindGameObjectsWithTag ("BALL")) {
			float size = ball.transform.localScale.x;
			Vector3 position = ball.transform.position;
			// The cell comes from the ball's position in units of its own scale, shifted by 4.5: a
			// ball at x = -4 times its scale gives floor(0.5) = 0, the first column, and one at +4
			// gives floor(8.5) = 8.
			cells[(int)Math.Floor (position.x / size + 4.5f), (int)Math.Floor (position.y / size + 4.5f)] = Look (ball);
		}
		// Rows are printed from 8 down so that the highest y comes out on top; a cell with no ball
		// prints "? ".
		for (int row = 8; row >= 0; row--) {
			screen.AppendFormat ("{0,2}  ", row + 1);
			for (int column = 0; column < 9; column++) {
				screen.Append (cells[column, row] ?? "? ");
			}
			screen.Append ("\n");
		}
		GameObject overBox = GameObject.Find ("OverBox");
		if (overBox.transform.localPosition.z < 0) {
			screen.Append ("OverBox: game over, score " + overBox.transform.Find ("Message").GetComponent<TextUV> ().Text + "\n");
		}
		if (GameObject.Find ("ExitBox").transform.localPosition.z < 0) {
			screen.Append ("ExitBox shown\n");
		}
		return screen.ToString ();
	}

	/// <summary>
	/// A ball picture by its mesh: "R " a ball, "r " a small next ball, "R*" a bounce frame, "R#"
	/// destroyed, ". " empty, "+ " the mark.
	/// </summary>
	private static string Look (GameObject go)
	{
		Mesh mesh = go.GetComponent<MeshFilter> ().mesh;
		Material mat = go.GetComponent<Renderer> ().sharedMaterial;
		UVAssistant zones = UVAssistant.Instance;
		if (mesh == null || mesh.uv == null) {
			return "? ";
		}
		// The empty cell and the mark are checked before the colours; the colours' first letters
		// (R, G, B, Y, P, C, O) are all different, so one letter per colour is enough.
		if (Shows (mesh, zones.GetEmptyZone (), mat)) {
			return ". ";
		}
		if (Shows (mesh, zones.GetMarkZone (), mat)) {
			return "+ ";
		}
		foreach (BallColor calor in Enum.GetValues (typeof(BallColor))) {
			string letter = calor.ToString ().Substring (0, 1);
			if (Shows (mesh, zones.GetNormalZone (calor), mat)) {
				// A next ball is drawn with a narrower mesh, so a second vertex with x below 0.3
				// gives the lower-case letter.
				return (mesh.vertices[1].x < 0.3f ? letter.ToLower () : letter) + " ";
			}
			if (zones.GetAnimateZone (calor).Exists (zone => Shows (mesh, zone, mat))) {
				return letter + "*";
			}
			if (Shows (mesh, zones.GetDestroyZone (calor), mat)) {
				return letter + "#";
			}
		}
		return "? ";
	}

	private static bool Shows (Mesh mesh, ImageZone zone, Material mat)
	{
		// Only the first UV point is compared, with a tolerance of 1e-4 on each coordinate, so two
		// zones that share that corner cannot be told apart.
		Vector2 drawn = mesh.uv[0];
		Vector2 corner = zone.getUVPoints (mat)[0];
		return Math.Abs (drawn.x - corner.x) < 1e-4f && Math.Abs (drawn.y - corner.y) < 1e-4f;
	}

	private static string Text (string info)
	{
		// Reads the child named Text that Info created under the named object.
		return GameObject.Find (info).transform.Find ("Text").GetComponent<TextUV> ().Text;
	}

	private static Material Atlas (int width, int height)
	{
		Material mat = new Material ();
		mat.mainTexture = new Texture2D (width, height);
		return mat;
	}

	private static T Part<T> (string name, Material mat, Vector3 position, GameObject parent) where T : Component
	{
		GameObject go = new GameObject (name);
		if (parent != null) {
			go.transform.parent = parent.transform;
		}
		// The position is set after the parent, and is kept as local, so children are placed
		// relative to their parent.
		go.transform.localPosition = position;
		T part = go.AddComponent<T> ();
		if (mat != null) {
			// The material is set after T is added, so a Renderer brought in by T's
			// RequireComponent attributes is already on the object; a null material, as for the
			// camera and managers, skips this.
			go.GetComponent<Renderer> ().sharedMaterial = mat;
		}
		return part;
	}

	private static GameObject Info (string name, Material gui)
	{
		GameObject info = new GameObject (name);
		info.transform.localScale = new Vector3 (3.9f, 1.2f, 1);
		Text ("Text", gui, info).transform.localScale = new Vector3 (1, 0.6f, 1);
		return info;
	}

	private static TextUV Text (string name, Material gui, GameObject parent)
	{
		TextUV text = Part<TextUV> (name, gui, new Vector3 (0, 0, -0.01f), parent);
		text.FileConfig = (TextAsset)Resources.Load ("fontuv");
		// Every text starts at "0" until the game writes to it.
		text.Text = "0";
		return text;
	}

	private static GameObject Button (string name, Material gui, string message)
	{
		ButtonUV button = Button<ButtonUV> (name, gui, message);
		// Each of the three states is a 64x32 area in the GUI atlas row starting at y 32.
		button.NormalImageZone = new ImageZone (0, 32, 64, 32);
		button.PressedImageZone = new ImageZone (64, 32, 64, 32);
		button.DisableImageZone = new ImageZone (128, 32, 64, 32);
		return button.gameObject;
	}

	/// <summary>A button of ControlManager's size that sends message to GameManager.</summary>
	private static T Button<T> (string name, Material gui, string message) where T : Component
	{
		T button = Part<T> (name, gui, Vector3.zero, null);
		button.transform.localScale = new Vector3 (1.5f, 1, 1);
		ButtonMessage sender = button.gameObject.AddComponent<ButtonMessage> ();
		// When released, ButtonMessage sends message (for example ResetGate's counterpart
		// "ResetGame" for NewBtn) to each behaviour on GameManager that has a method of that name.
		sender.Target = GameObject.Find ("GameManager");
		sender.Message = message;
		return button;
	}
}
