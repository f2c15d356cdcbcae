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
		
		
		internal static bool TryGetUnusedIP(byte[] byFirstIPAddress, byte[] byLastIPAddress, List<byte[]> listAddresses, out byte[] byNewIPAddress)
		{
			byte[] newAdress = new byte[4];
			if (byFirstIPAddress!= null && byLastIPAddress!=null)
			{
				newAdress[0] = byFirstIPAddress[0];
				// A bound of 255 ends the loop before the byte can wrap to 0.
				while (newAdress[0] <= byLastIPAddress[0])
				{
					newAdress[1] = SamePrefix(newAdress, byFirstIPAddress, 1) ? byFirstIPAddress[1] : (byte)0;
					while (newAdress[1] <= (SamePrefix(newAdress, byLastIPAddress, 1) ? byLastIPAddress[1] : 255))
					{
						newAdress[2] = SamePrefix(newAdress, byFirstIPAddress, 2) ? byFirstIPAddress[2] : (byte)0;
						while (newAdress[2] <= (SamePrefix(newAdress, byLastIPAddress, 2) ? byLastIPAddress[2] : 255))
						{
							newAdress[3] = SamePrefix(newAdress, byFirstIPAddress, 3) ? byFirstIPAddress[3] : (byte)0;
							while (newAdress[3] <= (SamePrefix(newAdress, byLastIPAddress, 3) ? byLastIPAddress[3] : 255))
							{
								bool match = true;
								foreach (byte[] byIPAddress in listAddresses)
								{
									// List entries shorter than four bytes are ignored.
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
									// Returns the same array the loop works on.
									byNewIPAddress = newAdress;
									return true;
								}
								if (newAdress[3] == 255) break;
								newAdress[3]++;
							}
							if (newAdress[2] == 255) break;
							newAdress[2]++;
						}
						if (newAdress[1] == 255) break;
						newAdress[1]++;
					}
					if (newAdress[0] == 255) break;
					newAdress[0]++;
				}
			}
			// On failure or null bounds, the out array is still non-null, holding the last value
			// tried or all zeros.
			byNewIPAddress = newAdress;
			return false;
		}
		
		private static bool SamePrefix(byte[] a, byte[] b, int count)
		{
			for (int i = 0; i < count; i++)
			{
				if (a[i] != b[i]) return false;
			}
			return true;
		}
		
		/// <summary>
		/// Valid means exactly four bytes and not all zero; no other range is checked.
		/// </summary>
		internal static bool CheckValid(byte[] byData)
		{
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
