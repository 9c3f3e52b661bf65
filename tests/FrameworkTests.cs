/*
 * Checks the 2D GUI parts one at a time, each on a new GameObject. The constructor resets the
 * scene to a 900 by 1600 screen with an orthographic camera of size 8. Part gives each part a
 * material on a 256 by 256 texture, so most UV expectations below are pixel counts divided by 256.
 * Results are read directly from mesh vertices, mesh UVs or the transform.
 */
using UnityEngine;
using Framework.Base;
using Framework.Gui2D;
using Xunit;

/// <summary>The rules of the Framework's GUI parts, each on an object of its own.</summary>
public class FrameworkTests
{
	public FrameworkTests ()
	{
		Host.Clear ();
		// The camera spans 16 units high and 16 × 900 / 1600 = 9 units wide, which are the bounds
		// AutoPadding fits to.
		Screen.width = 900;
		Screen.height = 1600;
		new GameObject ("Main Camera").AddComponent<Camera> ().orthographicSize = 8;
	}

	private static T Part<T> () where T : Component
	{
		T part = new GameObject (typeof(T).Name).AddComponent<T> ();
		Material mat = new Material ();
		mat.mainTexture = new Texture2D (256, 256);
		part.GetComponent<Renderer> ().sharedMaterial = mat;
		return part;
	}

	private static Vector2[] UVs (Component part)
	{
		return part.GetComponent<MeshFilter> ().mesh.uv;
	}

	[Fact]
	public void ImageZonesMapPixelsToUVsAndClipAtTheEdges ()
	{
		Vector2 image = new Vector2 (100, 100);
		// V is counted from the top, so the bottom edge is 1 - (10 + 20) / 100 = 0.7, and the
		// width is 50 / 100.
		UVZone uv = new ImageZone (0, 10, 50, 20).getUVZone (image);
		Assert.Equal (0.7f, uv.BasePosition.y, 4);
		Assert.Equal (0.5f, uv.width, 4);
		// A zone running past the image keeps only its 20 visible pixels, and a zone starting
		// beyond the image gives no zone at all.
		Assert.Equal (0.2f, new ImageZone (80, 0, 40, 10).getUVZone (image).width, 4);
		Assert.Null (new ImageZone (120, 0, 10, 10).getUVZone (image));
		ImageZone corners = new ImageZone (new Vector2 (30, 40), new Vector2 (10, 60));
		Assert.Equal (new[] { 10f, 40f, 20f, 20f }, new[] { corners.BasePosition.x, corners.BasePosition.y, corners.width, corners.height });
		Assert.Equal (0, new ImageZone (new Vector2 (5, 5), new Vector2 (5, 9)).height);
		Vector2[] points = new UVZone (new Vector2 (0.8f, 0.5f), 0.5f, 0.2f).getUVPoints ();
		// The top-right point is cut at 1 even though 0.8 + 0.5 reaches 1.3, while y is 0.5 + 0.2.
		Assert.Equal (1f, points[1].x, 4);
		Assert.Equal (0.7f, points[1].y, 4);
	}

	[Fact]
	public void TextUVReadsItsFontFileAndLaysOutText ()
	{
		TextUV text = Part<TextUV> ();
		text.GetComponent<Renderer> ().sharedMaterial.mainTexture = new Texture2D (256, 512);
		text.FileConfig = (TextAsset)Resources.Load ("fontuv");
		text.InitConfig ();
		text.transform.localScale = new Vector3 (1, 2, 1);
		text.SetText ("1:2");
		Mesh mesh = text.GetComponent<MeshFilter> ().mesh;
		Assert.Equal (12, mesh.vertices.Length);
		Assert.Equal (3f, text.transform.localScale.x, 4);
		// Three glyphs share a mesh one unit wide starting at -0.5, so the first glyph ends a
		// third of the way along.
		Assert.Equal (-0.5f + 1f / 3, mesh.vertices[1].x, 4);
		Assert.Equal (160f / 256, mesh.uv[4].x, 4);
		text.Alignment = TextAlign.Left;
		text.SetText ("10:00");
		Assert.Equal (1f, text.transform.position.x, 4);
		text.Alignment = TextAlign.Center;
		text.SetText ("1?2");
		// The scale is 2 here against 3 for "1:2", so the '?' adds no width.
		Assert.Equal (2f, text.transform.localScale.x, 4);
		Assert.Equal (32f / 256, text.GetComponent<MeshFilter> ().mesh.uv[8].x, 4);
	}

	[Fact]
	public void PatternUVCutsThePartialTile ()
	{
		PatternUV pattern = Part<PatternUV> ();
		pattern.patternZoneInfo = new ImageZone (0, 0, 32, 32);
		pattern.patternSize = new Vector2 (2.5f, 1);
		pattern.DrawUI ();
		Mesh mesh = pattern.GetComponent<MeshFilter> ().mesh;
		Assert.Equal (12, mesh.vertices.Length);
		// 2.5 tiles across a mesh of width 1 makes each tile 0.4 wide, so the cut third tile runs
		// from 0.3 to the edge at 0.5.
		Assert.Equal (0.3f, mesh.vertices[8].x, 4);
		Assert.Equal (0.5f, mesh.vertices[9].x, 4);
		Assert.Equal (0.125f, mesh.uv[1].x - mesh.uv[0].x, 4);
		// Half the source zone, less the pixel that integer truncation may lose.
		Assert.InRange (mesh.uv[9].x - mesh.uv[8].x, 15f / 256, 16f / 256);
	}

	[Fact]
	public void AutoPaddingFitsTheCameraBounds ()
	{
		AutoPadding padding = new GameObject ("Padding").AddComponent<AutoPadding> ();
		padding.transform.localScale = new Vector3 (2, 2, 1);
		padding.LookTop = padding.LookLeft = padding.LookRight = true;
		padding.Top = padding.Left = 1;
		padding.Right = 2;
		padding.Process ();
		// Scale x is 9 - 1 - 2 = 6 and centre x is (-3.5 + 2.5) / 2 = -0.5. Y keeps its scale of 2
		// with its top at 8 - 1 = 7, which puts the centre at 6.
		Assert.Equal (new[] { 6f, 2f, -0.5f, 6f }, new[] { padding.transform.localScale.x, padding.transform.localScale.y, padding.transform.localPosition.x, padding.transform.localPosition.y });
		padding.LookTop = false;
		padding.LookBottom = true;
		padding.Bottom = 1;
		padding.Process ();
		// With the bottom watched instead, the bottom edge sits at -8 + 1, so the centre is -6.
		Assert.Equal (-6f, padding.transform.localPosition.y, 4);
	}

	[Fact]
	public void ButtonAndToggleStatesFollowTouches ()
	{
		ButtonUV button = Part<ButtonUV> ();
		button.NormalImageZone = new ImageZone (0, 0, 64, 32);
		button.PressedImageZone = new ImageZone (64, 0, 64, 32);
		button.State = ButtonStatus.Disable;
		button.OnTouchDown (Vector3.zero);
		Assert.Equal (ButtonStatus.Disable, button.State);
		button.State = ButtonStatus.Normal;
		button.IsTouchTrigger = false;
		button.OnTouchDown (Vector3.zero);
		Assert.Equal (ButtonStatus.Normal, button.State);
		button.IsTouchTrigger = true;
		button.OnTouchDown (Vector3.zero);
		// The pressed image is the zone starting at pixel 64, so u = 64 / 256, and a release goes
		// back to 0.
		Assert.Equal (0.25f, UVs (button)[0].x, 4);
		button.OnTouchUp (Vector3.zero);
		Assert.Equal (0f, UVs (button)[0].x, 4);

		ToggleUV toggle = Part<ToggleUV> ();
		toggle.OnImageZone = new ImageZone (0, 0, 64, 32);
		toggle.OffImageZone = new ImageZone (64, 0, 64, 32);
		toggle.OnTouchUp (Vector3.zero);
		// After a release the toggle is off and shows the off zone at u 0.25.
		Assert.False (toggle.TurnOn);
		Assert.Equal (0.25f, UVs (toggle)[0].x, 4);
		toggle.IsTouchTrigger = false;
		toggle.OnTouchUp (Vector3.zero);
		Assert.False (toggle.TurnOn);
		toggle.SetValue (true);
		Assert.Equal (0f, UVs (toggle)[0].x, 4);
	}
}
