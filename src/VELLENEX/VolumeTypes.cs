/*
 * Small shared types for the volume code: a Powell objective over a 1-based array, a short array
 * with one float scale factor, and byte enums used as mask and region-growing voxel values.
 */
namespace VELLENEX
{
	// Powell法で最小化する関数。配列は1始まり(要素0は使わない)。
	public delegate double PowellFunc(double[] x);

	// ValvivioLib.FloatArrayToShort の結果: data[i] ≈ Shortarray[i] * Float
	public class ShortArrayAndFloat
	{
		public short[] Shortarray;
		public float Float;

		public ShortArrayAndFloat() { }
		public ShortArrayAndFloat(short[] shortarray, float f) { Shortarray = shortarray; Float = f; }
	}

	// BrushRoi.V の値
	public enum MaskColor : byte { Transparent = 0, White = 1, Blue = 2 }

	// Volume.RegionGrowing2 のラベル値 (0 = 未到達)
	public enum RegionGrowingState : byte { Seed = 1, Boundary = 2, Grown = 3 }
}
