/*
 * Converts IPv4 addresses held as four-byte arrays into numbers so that a free address can be
 * searched for across a range, skipping addresses already in use. A separate check accepts only
 * four-byte, non-zero addresses.
 */
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ProfinetIO.Config
{
	internal class IPTool
	{
		internal static uint ConvertIPBytes(byte[] addressBytes)
		{
			uint addressUint = (UInt32)(addressBytes[0] * Math.Pow(256, 3) +
							addressBytes[1] * Math.Pow(256, 2) +
							addressBytes[2] * Math.Pow(256, 1) +
							addressBytes[3] * Math.Pow(256, 0));
			return addressUint;
		}
		
		
		/// <summary>
		/// Returns the first address from first to last, both included, that equals no entry of
		/// listAddresses. Entries shorter than four bytes are ignored. If first is above last, or
		/// either bound is null, it returns false.
		/// </summary>
		internal static bool TryGetUnusedIP(byte[] byFirstIPAddress, byte[] byLastIPAddress, List<byte[]> listAddresses, out byte[] byNewIPAddress)
		{
			// A single array is filled on each pass and handed out, so the caller receives this
			// same instance on success and on failure.
			byte[] newAdress = new byte[4];
			if (byFirstIPAddress!= null && byLastIPAddress!=null)
			{
				// The addresses are counted as numbers, so a range carries across its octets; the
				// count ends at 255.255.255.255 before it can wrap to 0.
				uint uiLast = ConvertIPBytes(byLastIPAddress);
				for (uint uiAddress = ConvertIPBytes(byFirstIPAddress); uiAddress <= uiLast; uiAddress++)
				{
					newAdress[0] = (byte)(uiAddress >> 24);
					newAdress[1] = (byte)(uiAddress >> 16);
					newAdress[2] = (byte)(uiAddress >> 8);
					newAdress[3] = (byte)uiAddress;
					bool match = true;
					foreach (byte[] byIPAddress in listAddresses)
					{
						if (byIPAddress.Length >= 4)
						{
							if (byIPAddress[0] == newAdress[0]
							&& byIPAddress[1] == newAdress[1]
							&& byIPAddress[2] == newAdress[2]
							&& byIPAddress[3] == newAdress[3])
							{
								match = false;
								break;
							}
						}
					}
					if (match)
					{
						byNewIPAddress = newAdress;
						return true;
					}
					if (uiAddress == uint.MaxValue) break;
				}
			}
			byNewIPAddress = newAdress;
			return false;
		}
		
		internal static bool CheckValid(byte[] byData)
		{
			// Rejects null, any length other than four, and 0.0.0.0.
			if (byData != null && byData.Length==4)
			{
				if (byData[0] != 0 || byData[1] != 0 || byData[2] != 0 || byData[3] != 0)
				{
					return true;
				}
			}
			return false;
		}
	}
}
