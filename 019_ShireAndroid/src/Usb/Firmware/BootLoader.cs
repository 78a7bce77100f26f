/*
 * Updates board firmware over USB. If built from a console, ResetBrainBoard must run first: it
 * resets the board and waits for a new connection to the bootloader device. With a connection,
 * EnterBootloader, SendFirmware and ExitBootloader then run in that order. Each request subscribes
 * to the connection's next value before sending, and takes that value as the reply.
 */
using System;
using System.Reactive.Linq;
using System.Threading.Tasks;
using fenreVio.Logger;
using Shire.Android.Usb.Connection;
using Shire.Android.Usb.FitPro;
using Shire.Core.FitPro.Console;
using Shire.Core.Usb;
using Shire.Core.Usb.Connection;
using Shire.Core.Usb.Firmware;
using Pelrenia.Core.Connection;
using Console = System.Console;

namespace Shire.Android.Usb.Firmware
{
	public class BootLoader : BaseBootLoader
	{
		private const string Tag = "Usb";
		private FitProUsbConsoleConnection connection;
		private readonly FenreVioProConsole console;
		private const string logPrefix = "(BBUpdate)";
		/// <summary>
		/// How long ConnectToBootLoader waits for the bootloader device to report it is connected
		/// before returning null.
		/// </summary>
		private readonly TimeSpan bootLoaderConnectTimeout = TimeSpan.FromSeconds(30);

		public BootLoader(FitProUsbConsoleConnection connection)
		{
			this.connection = connection;
		}

		public BootLoader(FenreVioProConsole console)
		{
			this.console = console;
		}

		public override async Task<bool> ResetBrainBoard()
		{
			// An instance built from a connection has no console, so it cannot reset and returns
			// false.
			if (console == null)
			{
				return false;
			}

			WriteLine("Sending reset fitpro command");
			await console.ResetBrainboard();

			WriteLine("Waiting for reconnection to brainboard");
			// Replaces any connection with the new bootloader device. This completes once that
			// device reports connected, or with null when it has not within the timeout.
			connection = await ConnectToBootLoader();

			WriteLine("Did connect: " + (connection!=null));
			return connection != null;
		}

		public override async Task<bool> EnterBootloader()
		{
			// The connection is null if the instance was built from a console and has not reset
			// yet, or if the reconnect timed out.
			if (connection == null)
			{
				return false;
			}
			
			WriteLine("Creating and send packet to enter bootloader mode");

			Log.Trace(Tag,"BootLoader EnterBootLoader");
			
			var response = await SendAndReceivePacket(PacketFactory.CreateEnterBootloaderPacket());
			// Returns true when the reply is a valid packet; IsSuccess is not checked here.
			return response.IsValid();
		}

		public override async Task<bool> SendFirmware(BaseFirmwareFile firmwareFile)
		{
			if (connection == null)
			{
				return false;
			}

			WriteLine("Beginning to send firmware");

			Log.Trace(Tag, "BootLoader SendFirmware");
			
			var tcs = new TaskCompletionSource<bool>();
			await Task.Run(async () =>
			{
				var success = true;
				// Rows go one after another on a background thread and stop at the first failed
				// row. With 4 rows, progress reads 0.25, 0.5 and so on.
				for (var i = 0; i < firmwareFile.Rows.Count; i++)
				{
					var result = await SendRow(firmwareFile.Rows[i]);

					if (!result)
					{
						success = false;
						break;
					}

					updateProgress.OnNext((i + 1.0f) / firmwareFile.Rows.Count);
				}

				tcs.TrySetResult(success);
			});
			var result = await tcs.Task;
			
			return result;
		}

		public override void ExitBootloader()
		{
			WriteLine("Creating and sending exit bootloader packet");

			Log.Trace(Tag, "ExitBootloader");
			
			// Goes through SendBytes, so no reply is awaited.
			SendPacket(PacketFactory.CreateExitBootloaderPacket());
		}
		
		
		private async Task<bool> SendRow(Row row)
		{
			bool success = true;
			var packets = row.ConvertDataIntoPackets();
			foreach (var packet in packets)
			{
				var response = await SendAndReceivePacket(packet);
				if (response != null)
				{
					// A failed packet marks the row failed through &=, but the row's remaining
					// packets are still sent.
					success &= await CheckSuccess(row, packet, response);
				}
			}

			return success;
		}

		private async Task<bool> CheckSuccess(Row row, Packet packet, Packet responsePacket)
		{
			var success = responsePacket != null && responsePacket.IsValid() && responsePacket.IsSuccess();
			// Only program-command packets are followed by a verify request. It compares the
			// device's checksum for the row with the one computed locally from the row data.
			var checkSum = packet.StatusCode.Id == BootloaderStatusCode.CommandProgram.Id;
			if (success && checkSum)
			{
				success = await VerifyRow(row.ArrayId, row.RowNumber, ByteUtil.ChecksumByte(row.Data));
			}

			return success;
		}

		private async Task<bool> VerifyRow(byte flashArrayId, byte[] rowId, byte checksum)
		{
			var response = await SendAndReceivePacket(PacketFactory.CreateVerifyRowPacket(flashArrayId, rowId));
			// The checksum is read from the first data byte of the verify reply.
			return response.IsSuccess() && checksum == response.Data[0];
		}

		private async Task<FitProUsbConsoleConnection> ConnectToBootLoader()
		{
			var tcs = new TaskCompletionSource<FitProUsbConsoleConnection>();
			await Task.Run(async () =>
			{
				await Task.Delay(TimeSpan.FromSeconds(1));

				var device = new CustomUsbDevice
				{
					LogsEnabled = false,
					ProductId = UsbProductId.BootLoader
				};

				IDisposable sub = null;
				// The first connected state completes the task with a new connection over this
				// device, and the subscription then disposes itself.
				sub = device.WhenConnectionStateChanged
					.Where(x => x)
					.Take(1)
					.Subscribe(x =>
					{
						sub?.Dispose();
						tcs.TrySetResult(new FitProUsbConsoleConnection(device));
					});
				
				device.Connect();
				// Whichever comes first, connection or this 30-second timer, sets the result, and
				// TrySetResult ignores the later one. A timeout yields null.
				Observable.Timer(bootLoaderConnectTimeout).Subscribe(_ => tcs.TrySetResult(null));
			});
			return await tcs.Task;
		}

		private async Task<Packet> SendAndReceivePacket(Packet packet)
		{
			var response = await SendAndReceiveBytes(packet.ToBytes());
			return new Packet(response);
		}

		private async Task<byte[]> SendAndReceiveBytes(byte[] bytes)
		{
			var tcs = new TaskCompletionSource<byte[]>();
			// The subscription is made before sending so that the reply cannot arrive unobserved.
			// The task completes only when the connection reports a value.
			connection.WhenValueUpdated
				.Take(1)
				.Subscribe(x => { tcs.TrySetResult(x); });

			connection.SendPacket(new SendPacket(bytes, true, false, default));
			return await tcs.Task;
		}

		private void SendPacket(Packet packet)
		{
			SendBytes(packet.ToBytes());
		}

		private void SendBytes(byte[] bytes)
		{
			connection.SendPacket(new SendPacket(bytes, false, false, default));
		}

		private static void WriteLine(string msg)
		{
			// Every log line gets a prefix, for example "(BBUpdate) Beginning to send firmware".
			Console.WriteLine(logPrefix + " " + msg);
		}
	}
}
