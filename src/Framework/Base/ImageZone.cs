using UnityEngine;


namespace Framework.Base
{
	[System.Serializable]
	/// <summary>
	/// Store UV base information of spriteClass.
	/// </summary>
	public class ImageZone
	{
		/// <summary>
		/// The width of rectange in pixels.
		/// </summary>
		public int width;
		/// <summary>
		/// The height of rectange in pixels.
		/// </summary>
		public int height;
		public Vector2 BasePosition = Vector2.zero;						// 'BaseUV' will be recalculated. We need a member to store the base point of UV.

		public ImageZone (Vector2 basePos, int width, int height)
		{
			BasePosition = basePos;
			this.width = width;
			this.height = height;
		}

		public ImageZone (int basePosX, int basePosY, int width, int height)
		{
			BasePosition = new Vector2 (basePosX, basePosY);
			this.width = width;
			this.height = height;

		}

		/// <summary>
		/// Create ImageZone from both points.
		/// </summary>
		public ImageZone (Vector2 FirstPos, Vector2 OppositePos)
		{
			// Two points sharing an X or Y leave width, height and base at their zero defaults.
			if (FirstPos.x != OppositePos.x && FirstPos.y != OppositePos.y) {
				width = (int)Mathf.Abs (FirstPos.x - OppositePos.x);
				height = (int)Mathf.Abs (FirstPos.y - OppositePos.y);
				BasePosition = new Vector2 (Mathf.Min (FirstPos.x, OppositePos.x), Mathf.Min (FirstPos.y, OppositePos.y));
			}
		}

		/// <summary>
		/// Returns null when the image size is zero or negative, or when the base lies outside the
		/// image.
		/// </summary>
		public UVZone getUVZone (Vector2 ImageSize)
		{
			if (ImageSize.x <= 0 || ImageSize.y <= 0
				|| BasePosition.x > ImageSize.x || BasePosition.y > ImageSize.y)
				return null;

			// A zone spilling past the image is clipped to the image edge rather than rejected; a
			// base beyond the image returns null.
			float h = BasePosition.y + height > ImageSize.y ? ImageSize.y - BasePosition.y : height;	// real height ~ avoid overload
			float w = BasePosition.x + width > ImageSize.x ? ImageSize.x - BasePosition.x : width;		// real width
			// Pixel Y runs down from the top while UV V runs up, so the base V is taken from the
			// zone's bottom edge: y 10, h 20 on a 100 px image gives V 0.7.
			Vector2 BaseUV = new Vector2 (BasePosition.x / ImageSize.x, 1 - (BasePosition.y + h) / ImageSize.y);

			return new UVZone (BaseUV, w / ImageSize.x, h / ImageSize.y);
		}

		public UVZone getUVZone (Material mat)
		{
			Vector2 ImageSize = new Vector2(mat.mainTexture.width, mat.mainTexture.height);
			return getUVZone (ImageSize);
		}

		/// <summary>
		/// Returns null when the zone cannot be mapped, so callers assigning to a mesh must expect
		/// null.
		/// </summary>
		public Vector2[] getUVPoints (Vector2 ImageSize)
		{
			UVZone saveUVZone = getUVZone (ImageSize);
			if(saveUVZone != null)
				return saveUVZone.getUVPoints();
			return null;
		}

		/// <summary>
		/// Convert to uv point
		/// </summary>
		public Vector2[] getUVPoints (Material mat)
		{
			UVZone saveUVZone = getUVZone (mat);
			if(saveUVZone != null)
				return saveUVZone.getUVPoints();
			return null;
		}
	}
}
