// Stand-in for ZXing.Net.Mobile's Android barcode writer (ZXing.Mobile.BarcodeWriter): ZXing.Net's writer
// (the real encoder, from the ZXing.Net package) whose output is an Android Bitmap of the encoded matrix's size.
// The Android Bitmap stand-in holds no pixels, so the modules are not copied into it.
using System;
using Android.Graphics;
using ZXing.Common;
using ZXing.Rendering;

namespace ZXing.Mobile
{
	public partial class BarcodeWriter : BarcodeWriter<Bitmap>
	{
		public BarcodeWriter ()
		{
			Renderer = new BitmapRenderer ();
		}
	}

	public partial class BitmapRenderer : IBarcodeRenderer<Bitmap>
	{
		public Bitmap Render (BitMatrix matrix, BarcodeFormat format, string content) => Render (matrix, format, content, null);

		public Bitmap Render (BitMatrix matrix, BarcodeFormat format, string content, EncodingOptions options) =>
			Bitmap.CreateBitmap (matrix.Width, matrix.Height, Bitmap.Config.Argb8888);
	}
}
