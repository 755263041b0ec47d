namespace VELLENEX
{
	// BrushRoi:  voxel mask painted over the viewer image.
	//   V holds one MaskColor per voxel of every frame (Nx*Ny*Nz*Nf, the Volume address order).
	public class BrushRoi
	{
		public byte[] V;

		public BrushRoi(Volume v)
		{
			V = new byte[v.Nx * v.Ny * v.Nz * v.Nf];
		}
	}
}
