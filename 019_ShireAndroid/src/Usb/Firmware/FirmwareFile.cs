/*
 * Parses a firmware text file on a background thread. The first line becomes the header and each
 * later line a row. The task result is false if any step throws, including for an empty file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Shire.Core.Usb.Firmware;

namespace Shire.Android.Usb.Firmware
{
	public class FirmwareFile : BaseFirmwareFile
	{
		public FirmwareFile(string path)
		{
			this.path = path;
		}

		public override Task<bool> Parse()
		{
			var tcs = new TaskCompletionSource<bool>();

			Task.Run(() =>
			{
				try
				{
					List<string> lines = File.ReadLines(path).ToList();
					Header = new FileHeader(lines[0]);
					for (var i = 1; i < lines.Count; i++)
					{
						Rows.Add(new Row(lines[i]));
						// Progress is the line index over the total, so a 5-line file reports 0.2
						// up to 0.8.
						parseProgress.OnNext((float)i / (float)lines.Count);
					}

					tcs.TrySetResult(true);
				}
				catch (Exception)
				{
					tcs.TrySetResult(false);
				}
			});
			return tcs.Task;
		}
	}
}
