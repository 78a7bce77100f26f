// Stand-in for ZXing.Net.Mobile's Android barcode writer (ZXing.Mobile.BarcodeWriter): ZXing.Net's writer
// whose output is an Android Bitmap.
using System;

namespace ZXing.Mobile
{
	public partial class BarcodeWriter
	{
	}
}
