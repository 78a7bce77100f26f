// The device's USB bus (its host controller's part): the console's board at HOST:PORT (the console simulator's USB
// side) is enumerated (its device descriptor read: vendor and product) and attached, its transfers going over links to
// it; when the board ends a link (it restarted: reset into its bootloader, or back to its console), its device leaves
// the bus and the bus enumerates again until the board answers, and attaches what it is then.
using System;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using Android.Hardware.Usb;
using Android.Runtime;

namespace AndroidHost
{
    static class UsbBus
    {
        // GET_DESCRIPTOR (device), 18 bytes
        static readonly byte[] GetDeviceDescriptor = { 0x80, 0x06, 0x00, 0x01, 0x00, 0x00, 18, 0x00 };
        static string host;
        static int port;

        /// <summary>The board at HOST:PORT is on the bus: attached now if it answers, else once it does.</summary>
        public static void Plug(string address)
        {
            host = address.Split(':')[0];
            port = int.Parse(address.Split(':')[1]);
            if (!TryAttach())
                new Thread(AttachWhenAnswered) { IsBackground = true, Name = "usb bus" }.Start();
        }

        static void AttachWhenAnswered()
        {
            while (!TryAttach())
                Thread.Sleep(200);
        }

        static bool TryAttach()
        {
            try
            {
                using var client = new TcpClient(host, port);
                var stream = client.GetStream();
                stream.ReadTimeout = 1000;
                stream.Write(GetDeviceDescriptor);
                var descriptor = new byte[18];
                stream.ReadExactly(descriptor);
                UsbDevice device = null;
                device = HostEnvironment.AttachUsbDevice(descriptor[8] | descriptor[9] << 8, descriptor[10] | descriptor[11] << 8,
                    () => new Link(new TcpClient(host, port).GetStream(), () => Lost(device)));
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        static void Lost(UsbDevice device)
        {
            if (HostEnvironment.DetachUsbDevice(device))
                new Thread(AttachWhenAnswered) { IsBackground = true, Name = "usb bus" }.Start();
        }

        /// <summary>A link to the board: its end by the board (not the app's close) is the device gone.</summary>
        sealed class Link : Stream
        {
            readonly Stream inner;
            readonly Action ended;
            volatile bool closed;

            public Link(Stream inner, Action ended)
            {
                this.inner = inner;
                this.ended = ended;
            }

            public override int Read(byte[] buffer, int offset, int count)
            {
                int read;
                try
                {
                    read = inner.Read(buffer, offset, count);
                }
                catch (IOException) when (!closed)
                {
                    read = 0;
                }

                if (read == 0 && !closed)
                    ended();
                return read;
            }

            public override void Write(byte[] buffer, int offset, int count) => inner.Write(buffer, offset, count);

            protected override void Dispose(bool disposing)
            {
                closed = true;
                if (disposing)
                    inner.Dispose();
                base.Dispose(disposing);
            }

            public override bool CanRead => true;
            public override bool CanSeek => false;
            public override bool CanWrite => true;
            public override long Length => throw new NotSupportedException();
            public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
            public override void Flush() => inner.Flush();
            public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
            public override void SetLength(long value) => throw new NotSupportedException();
        }
    }
}
