using UnityEngine;


namespace Framework.Base
{
	[System.Serializable]
	public class UVZone
	{
		/// <summary>
		/// The width of rectange in uv format ([0, 1]).
		/// </summary>
		public float width;
		/// <summary>
		/// The height of rectange in uv format ([0, 1]).
		/// </summary>
		public float height;
		/// <summary>
		/// The base position of uv rectange area.
		/// </summary>
		public Vector2 BasePosition = Vector2.zero;

		public UVZone (Vector2 basePosition, float width, float height)
		{
			this.BasePosition = basePosition;
			this.width = width;
			this.height = height;
		}

		public Vector2[] getUVPoints ()
		{
			Vector2[] points = new Vector2[4];
			points [0] = BasePosition;

			// Clamp the size so the zone stays inside [0, 1].
			float width = BasePosition.x + this.width > 1 ? 1 - BasePosition.x : this.width;
			float height = BasePosition.y + this.height > 1 ? 1 - BasePosition.y : this.height;

			points [1] = points [0] + new Vector2 (width, height);
			points [2] = points [0] + new Vector2 (width, 0);
			points [3] = points [0] + new Vector2 (0, height);

			return points;
		}


		/// <summary>
		/// Indices outside 0..3 return Vector2.zero rather than throwing.
		/// </summary>
		public Vector2 getUVPoint (int i)
		{
			// Clamp the size so the zone stays inside [0, 1].
			float width = BasePosition.x + this.width > 1 ? 1 - BasePosition.x : this.width;
			float height = BasePosition.y + this.height > 1 ? 1 - BasePosition.y : this.height;

			switch (i) {
			case 0:
				return BasePosition;
			case 1:
				return BasePosition + new Vector2 (width, height);
			case 2:
				return BasePosition + new Vector2 (width, 0);
			case 3:
				return BasePosition + new Vector2 (0, height);
			default:
				return Vector2.zero;
			}
		}
	}
}
