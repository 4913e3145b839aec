// Stand-in for the machine's I/O board: every relay channel reads as at rest (0).
namespace BJJ.Base.HardwareService {
	public static class AIOHelperClient
	{
		/// <summary>
		/// One status value per channel.
		/// </summary>
		public static double[] DOGetFormalStatus(int[] channels)
		{
			return new double[channels.Length];
		}
	}
}
