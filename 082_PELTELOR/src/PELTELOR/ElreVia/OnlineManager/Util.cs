namespace PELTELOR.ElreVia.OnlineManager
{
	/// <summary>
	/// Swap bytes
	/// </summary>
	/// <remarks>
	/// converts little-endian numbers to big-endian and vise versa
	/// </remarks> 
	class Util
	{	
		/// <summary>
		/// Swap 2byte value 
		/// </summary>
		/// <param name="s">Short value (= 2 bytes)</param>
		/// <returns>Swapped short</returns>
		internal static short Swap (short s)
		{
			// The signed overloads go through the unsigned ones, so the sign bit moves like any
			// other bit.
			return (short) Swap ((ushort) s);
		}
		
		/// <summary>
		/// Swap 2byte value 
		/// </summary>
		/// <param name="us">Unsigned short value (= 2 bytes)</param>
		/// <returns>Swapped unsigned short</returns>
		internal static ushort Swap (ushort us)
		{
			// For example, 0x1234 becomes 0x3412.
			return (ushort) (((us & 0xFF) << 8) | ((us >> 8) & 0xFF));
		}

		/// <summary>
		/// Swap 4byte value 
		/// </summary>
		/// <param name="n">Int value (= 4 bytes)</param>
		/// <returns>Swapped int</returns>
		internal static int Swap (int n)
		{
			return (int) Swap ((uint) n);
		}

		/// <summary>
		/// Swap 4byte value 
		/// </summary>
		/// <param name="ui">Unsigned int value (= 4 bytes)</param>
		/// <returns>Swapped unsigned int</returns>
		internal static uint Swap (uint ui)
		{			
			uint uiResult = 0;
			for (int i=0; i<4; i++)
			{
				// Each pass takes the lowest remaining byte and pushes the earlier ones up, so
				// 0x11223344 becomes 0x44332211.
				uiResult = (uiResult << 8) | (ui & 0xFF);
				ui >>= 8;
			}
			return uiResult;
		}

		/// <summary>
		/// Swap 8byte value 
		/// </summary>
		/// <param name="l">Long value (= 8 bytes)</param>
		/// <returns>Swapped long</returns>
		internal static long Swap (long l)
		{
			return (long) Swap ((ulong) l);
		}

		/// <summary>
		/// Swap 8byte value 
		/// </summary>
		/// <param name="ul">Unsigned long value (= 8 bytes)</param>
		/// <returns>Swapped unsigned long</returns>
		internal static ulong Swap (ulong ul)
		{			
			ulong ulResult = 0;
			for (int i=0; i<8; i++)
			{
				ulResult = (ulResult << 8) | (ul & 0xFF);
				ul >>= 8;
			}
			return ulResult;
		}	
	} 
}
