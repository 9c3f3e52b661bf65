using System.Collections.Generic;
using Framework.Base;

/// <summary>
/// Where each picture lies on the ball atlas, in pixels: equal squares, a row per colour (normal,
/// the bounce frames, destroyed) and a last row with the empty cell and the mark.
/// </summary>
public class UVAssistant {
	private static UVAssistant _instance = new UVAssistant();
	public static UVAssistant Instance { get { return _instance; } }

	public const int CELL_SIZE = 64;
	private const int FRAMES = 3;
	private const int LAST_ROW = 7;
	// The atlas size: the placeholder art is a blank texture of this size.
	public const int ATLAS_WIDTH = (FRAMES + 2) * CELL_SIZE;
	public const int ATLAS_HEIGHT = (LAST_ROW + 1) * CELL_SIZE;

	public ImageZone GetEmptyZone() {
		return Zone(0, LAST_ROW);
	}

	public ImageZone GetMarkZone() {
		return Zone(1, LAST_ROW);
	}

	public ImageZone GetNormalZone(BallColor calor) {
		return Zone(0, (int)calor);
	}

	public List<ImageZone> GetAnimateZone(BallColor calor) {
		List<ImageZone> zones = new List<ImageZone>();
		for (int frame = 1; frame <= FRAMES; frame++) {
			zones.Add(Zone(frame, (int)calor));
		}
		return zones;
	}

	public ImageZone GetDestroyZone(BallColor calor) {
		return Zone(FRAMES + 1, (int)calor);
	}

	ImageZone Zone(int column, int row) {
		return new ImageZone(column * CELL_SIZE, row * CELL_SIZE, CELL_SIZE, CELL_SIZE);
	}
}
