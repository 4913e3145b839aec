/*
 * Wraps QRCoder to render text as PNG bytes and turns those bytes into a WPF image source. The
 * enums limit callers to version 7 and medium error correction.
 */
using QRCoder;
using System;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace QRCoderDemo.Utility {
	public static class QRcode
	{
		public enum QRCodeVersion
		{
			Version7 = 7
		}

		public enum ErrorCorrectLevel
		{
			Medium = QRCodeGenerator.ECCLevel.M
		}

		/// <summary>
		/// The PNG image of text as a QR code of the given version and error correction level.
		/// </summary>
		public static byte[] GenerateBarCodeBuffer(String text, int pixelsPerModule, QRCodeVersion version, ErrorCorrectLevel level)
		{
			// Version 7 is fixed at 45×45 modules, so text too long for it at level M makes
			// QRCoder throw instead of choosing a larger code.
			using (QRCodeData codeData = QRCodeGenerator.GenerateQrCode(text, (QRCodeGenerator.ECCLevel)level, requestedVersion: (int)version)) {
				return new PngByteQRCode(codeData).GetGraphic(pixelsPerModule);
			}
		}

		public static ImageSource BufferToBitmapSource(ref byte[] buffer)
		{
			BitmapImage image = new BitmapImage();
			image.BeginInit();
			// OnLoad decodes the whole stream during EndInit, so the finished image no longer
			// reads from the MemoryStream afterwards.
			image.CacheOption = BitmapCacheOption.OnLoad;
			image.StreamSource = new MemoryStream(buffer);
			image.EndInit();
			return image;
		}
	}
}
