using QRCoderDemo.Utility;
using System;
using System.Windows;
using System.Windows.Controls;

namespace NORNETO.Base {
	/// <summary>
	/// Shows the QR code of a payment url.
	/// </summary>
	public class QrCodeWindow : Window
	{
		public QrCodeWindow(String url)
		{
			byte[] codeBuffer = QRcode.GenerateBarCodeBuffer(url, 8, QRcode.QRCodeVersion.Version7, QRcode.ErrorCorrectLevel.Medium);
			Title = url;
			Content = new Image { Source = QRcode.BufferToBitmapSource(ref codeBuffer) };
			SizeToContent = SizeToContent.WidthAndHeight;
		}
	}
}
