/*
 * Turns ID and version strings into numbers, and writes unsigned integers as bytes in an order set
 * by the Motorola flag given at construction. Each write passes the value through a Swapper built
 * with that flag, then BitConverter takes its bytes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.Utilities;
using System.IO;

namespace PELTELOR.ElreVia.OnlineManager
{
	internal class ConvertHelper
	{
		private bool _bMotorola;

		public ConvertHelper(bool bMotorola)
		{
			_bMotorola = bMotorola;
		}

        public uint ConvertIdToNumber(string stId)
        {
            // Spaces and leading zeros are removed before the rest is parsed as hexadecimal, so
            // "00 1A" gives 0x1A.
            return Convert.ToUInt32( stId.Replace( " ", string.Empty ).TrimStart(new char[] { '0' }), 16 );
        }

        public static uint ConvertVersionToNumber(string stVersion)
        {
            uint uiVersion = 0;
            try
            {
                if (stVersion.StartsWith("V"))
                {
                    stVersion = stVersion.Remove(0, 1);
                }
                string[] astVersions = stVersion.Split( '.' );
                byte ucByte0 = Byte.Parse(astVersions[0]);
                byte ucByte1 = Byte.Parse(astVersions[1]);
                byte ucByte2 = Byte.Parse(astVersions[2]);
                byte ucByte3 = Byte.Parse(astVersions[3]);
                uiVersion = ((uint)ucByte0 << 24) | ((uint)ucByte1 << 16) | ((uint)ucByte2 << 8) | ((uint)ucByte3);
            }
            catch
            {
                uiVersion = 0x00;
            }
            return uiVersion;
        }

		public void WriteUint32(BinaryWriter writer, uint uiValue)
		{
			writer.Write(ConvertUint32(uiValue));
		}
		public void WriteUint16(BinaryWriter writer, ushort usValue)
		{
			writer.Write(ConvertUint16(usValue));
		}
		public byte[] ConvertUint32(uint uiValue)
		{
			Swapper swapper = new Swapper(_bMotorola);
			uiValue = swapper.Swap(uiValue);
			return System.BitConverter.GetBytes(uiValue);
		}
		public byte[] ConvertUint16(ushort usValue)
		{
			Swapper swapper = new Swapper(_bMotorola);
			usValue = swapper.Swap(usValue);
			return System.BitConverter.GetBytes(usValue);
		}
		/// <summary>
		/// Returns a reversed copy, so {1,2,3} becomes {3,2,1}, and the input array is not changed.
		/// </summary>
		public static byte[] SwapByteArray(byte[] abByte)
		{
			byte[] abResult = new byte[abByte.Length];
			int iCount1 = 0;
			for (int iCount2 = abByte.Length - 1; iCount1 < abByte.Length; iCount2--)
			{
				abResult[iCount2] = abByte[iCount1];
				iCount1++;
			}
			return abResult;
		}
	}
}
