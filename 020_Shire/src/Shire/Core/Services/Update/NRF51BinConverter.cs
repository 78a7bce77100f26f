using System;

namespace Shire.Core.Services.Update
{
	/// <summary>
	/// Convert a NRFConnect Target Image to a Dfu Image
	/// </summary>
	public static class NRF51BinConverter
	{
        /// <summary>
        /// Takes an upper- or lowercase hex digit. Any byte below '0' gives 0xFF.
        /// </summary>
        private static byte Ascii2Char(byte ascii)
		{
			// ex. "A" => 0x41 and "1" => 0x31
			if (ascii >= 97)
			{
				// ex. "a" : 0x61 - 0x57 = 0x0A
				return (byte)((ascii - 87));
			}
			else if (ascii >= 65)
			{
				// ex. "A" : 0x41 - 0x37 = 0x0A
				return (byte)((ascii - 55));
			}
			else if (ascii >= 48)
			{
				// ex. "1" : 0x31 - 0x30 = 0x01
				return (byte)((ascii - 48));
			}
			// 0xFF is shifted into the high nibble by ReadByte, so a bad digit yields a wrong byte
			// rather than an error.
			return 0xFF;
		}

        private static byte ReadByte(byte[] hex, int pointer)
		{
			// high byte character
			byte hc = Ascii2Char(hex[pointer]);
			// low byte character
			byte lc = Ascii2Char(hex[pointer + 1]);
			// return as 1-byte integer
			return (byte)((hc << 4) | lc);
		}

        private static ushort ReadAddress(byte[] hex, int pointer)
		{
			// high byte
			byte high = ReadByte(hex, pointer);
			 // low byte
			byte low = ReadByte(hex, pointer + 2);
			// return as 2-byte integer
			return (ushort)((high << 8) | low);
		}

        /// <summary>
        /// Sums the data bytes at addresses 0x1000 and above up to the first address gap. It must
        /// follow the same rules as HexToBin so the array is sized right. Returns 0 for a record
        /// without ':'.
        /// </summary>
        private static int CalculateBinLength(byte[] hex)
		{
			// verify null
			if (hex == null || hex.Length == 0) return 0;
			// initialize length
			int length = 0;
			// get total count
			int count = hex.Length;
			// initialize index
            int index = 0;
			// initialize base address
			uint readAddress = 0;
			// start analyzing
			do
			{
				// check start code
				if (hex[index++] != Convert.ToByte(':'))
				{
					// Returns 0 when a record does not start with ':'. Note that HexToBin then
					// returns null.
					return 0;
				}
				// read byte count
                byte byteCount = ReadByte(hex, index);
				index += 2;
				// read low 16-bit address
				ushort lowAddress = ReadAddress(hex, index);
				index += 4;
				// read record type
				byte recordType = ReadByte(hex, index);
				index += 2;

				switch (recordType)
				{
                    // The index is not advanced past the address here. The data skip below moves
                    // by byteCount (2 bytes, 4 characters) instead.
                    case 0x04:
                        uint highReadAddress = ReadAddress(hex, index);
                        if (length > 0)
                        {
                            // A segment must be exactly the next 64 KiB above the current one once
                            // data was counted. Any gap ends the image at the current length.
                            if (highReadAddress != ((readAddress >> 16) + 1))
                            {
                                return (length);
                            }
                        }
                        readAddress = highReadAddress << 16;
                        break;
					case 0x02:
                        // A segment address is a paragraph number times 16, so 0x1000 becomes base
                        // 0x10000.
                        uint baseAddress = ((uint)ReadAddress(hex, index)) << 4;
						if (length > 0)
						{
                            uint computedBaseAddress = baseAddress >> 16;
                            uint expectedBaseAddress = (readAddress >> 16) + 1;
							if (computedBaseAddress != expectedBaseAddress)
							{
								return length;
							}
						}
						readAddress = baseAddress;
						break;

					case 0x00:
                        uint address = readAddress + lowAddress;
						// Data below 0x1000 is dropped, so output byte 0 corresponds to address
						// 0x1000 when records are contiguous.
						if (address >= 0x1000)
						{
							length += byteCount;
						}
						break;
                    default:
                        break;
				}

				// go to next data
				index += byteCount << 1;
				// skip checksum
				index += 2;
				// next line character (0x0D, \r)
				if (index < count && hex[index] == '\r') ++index;
				// next line character (0x0A, \n)
				if (index < count && hex[index] == '\n') ++index;
			}
			while (index < count);
			// return value
			return length;
		}

		/// <summary>Convert HEX data to BIN format.</summary>
		/// <param name="hex">HEX data as byte array</param>
		/// <returns>BIN data as byte array</returns>
		public static byte[] HexToBin(byte[] hex)
		{
			// NOTE: Target start address is ignored (Always 0x1000).
			// calculate binary length
			int length = CalculateBinLength(hex);
			// get total count
			int count = hex.Length;
            // initialize index
            int index = 0;
			// initialize read address
			uint readAddress = 0;
			// initialize real length
			int size = 0;
			// initialize value for return
			byte[] bin = new byte[length];
			// initialize bin index
			int binIndex = 0;
			// Walks the same records as CalculateBinLength. Any difference in the stop rules would
			// overrun or underfill bin.
			do
			{
				// check start code
                if (hex[index++] != 0x3A)
				{
					return null;
				}
				// read byte count
                byte byteCount = ReadByte(hex, index);
				index += 2;
				// read low 16-bit address
                ushort lowAddress = ReadAddress(hex, index);
				index += 4;
				// read record type
                byte recordType = ReadByte(hex, index);
				index += 2;

				switch (recordType)
				{
                    case 0x04:
                        uint highReadAddress = ReadAddress(hex, index);
                        index += 4;
                        if (size > 0)
                        {
                            if (highReadAddress != ((readAddress >> 16) + 1))
                            {
                                return TruncateArray(bin, size);
                            }
                        }
                        readAddress = highReadAddress << 16;
                        break;
					case 0x02:
                        uint baseAddress = ((uint)ReadAddress(hex, index)) << 4;
						index += 4;
						if (size > 0)
						{
                            uint computedBaseAddress = baseAddress >> 16;
                            uint expectedBaseAddress = (readAddress >> 16) + 1;
							if (computedBaseAddress != expectedBaseAddress)
							{
								return TruncateArray(bin, size);
							}
						}
						readAddress = baseAddress;
						break;

					case 0x00:
                        uint address = readAddress + lowAddress;
						if (address >= 0x1000)
						{
							for (int i = 0; i < byteCount; ++i)
							{
								bin[binIndex] = ReadByte(hex, index);
								++binIndex;
								index += 2;
								++size;
							}
						}
						else
						{
							index += byteCount << 1;
						}
						break;
                    default:
                        index += byteCount << 1;
                        break;
				}
				// skip checksum
				index += 2;
				// next line character (13)
				if (index < count && hex[index] == 13) ++index;
				// next line character (10)
				if (index < count && hex[index] == 10) ++index;
			} while (index < count);
            // The result is shorter than length only when a stop condition differs between the
            // passes.
            return TruncateArray(bin, size);
		}

        private static byte[] TruncateArray(byte[] sourceArr, int length)
        {
            if (sourceArr.Length == length)
                return sourceArr;
            var source = new byte[length];
            Array.Copy(sourceArr, source, length);
            return source;
        }
    }
}
