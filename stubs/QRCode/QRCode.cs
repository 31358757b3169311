// Stand-in for the Antares.QRCode plugin (QRCodeProcessor.Encode/Decode, Result, ErrorCorrectionLevel,
// QRCodeReaderException): hands on to ZXing.Net. Encode writes the code's modules into a texture's pixels
// (black on white, row 0 at the bottom as Unity's textures); Decode reads a code from a texture's pixels.
using System.Collections.Generic;
using UnityEngine;
using ZXing;
using ZXing.Common;

namespace Antares.QRCode
{
	public enum ErrorCorrectionLevel { L, M, Q, H }

	public class Result
	{
		public string Text { get; private set; }
		public Result(string text) { Text = text; }
	}

	public class QRCodeReaderException : System.Exception
	{
		public QRCodeReaderException(string message) : base(message) { }
	}

	public static class QRCodeProcessor
	{
		static readonly ZXing.QrCode.Internal.ErrorCorrectionLevel[] s_levels = {
			ZXing.QrCode.Internal.ErrorCorrectionLevel.L, ZXing.QrCode.Internal.ErrorCorrectionLevel.M,
			ZXing.QrCode.Internal.ErrorCorrectionLevel.Q, ZXing.QrCode.Internal.ErrorCorrectionLevel.H };

		public static Texture2D Encode(string content, int width, int height, ErrorCorrectionLevel level, string encoding) {
			var hints = new Dictionary<EncodeHintType, object> {
				{ EncodeHintType.ERROR_CORRECTION, s_levels[(int)level] },
				{ EncodeHintType.CHARACTER_SET, encoding },
			};
			BitMatrix matrix = new ZXing.QrCode.QRCodeWriter().encode(content, BarcodeFormat.QR_CODE, width, height, hints);
			Texture2D texture = new Texture2D(matrix.Width, matrix.Height, TextureFormat.RGB24, false);
			Color32[] pixels = new Color32[matrix.Width * matrix.Height];
			Color32 black = new Color32(0, 0, 0, 255), white = new Color32(255, 255, 255, 255);
			for (int y = 0; y < matrix.Height; y++)
				for (int x = 0; x < matrix.Width; x++)
					pixels[(matrix.Height - 1 - y) * matrix.Width + x] = matrix[x, y] ? black : white;
			texture.SetPixels32(pixels);
			return texture;
		}

		/// <summary>Throws QRCodeReaderException when the picture holds no readable QR code.</summary>
		public static Result Decode(Texture2D texture) {
			int w = texture.width, h = texture.height;
			Color32[] pixels = texture.GetPixels32();
			byte[] rgb = new byte[w * h * 3];
			for (int y = 0; y < h; y++)
				for (int x = 0; x < w; x++) {
					Color32 c = pixels[(h - 1 - y) * w + x];
					int i = (y * w + x) * 3;
					rgb[i] = c.r; rgb[i + 1] = c.g; rgb[i + 2] = c.b;
				}
			var source = new RGBLuminanceSource(rgb, w, h, RGBLuminanceSource.BitmapFormat.RGB24);
			var hints = new Dictionary<DecodeHintType, object> { { DecodeHintType.TRY_HARDER, true }, { DecodeHintType.CHARACTER_SET, "ISO-8859-1" } };
			ZXing.Result result = new ZXing.QrCode.QRCodeReader().decode(new BinaryBitmap(new HybridBinarizer(source)), hints);
			if (result == null) throw new QRCodeReaderException("No QR code found");
			return new Result(result.Text);
		}
	}
}
