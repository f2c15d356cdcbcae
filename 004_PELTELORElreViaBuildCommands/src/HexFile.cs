using System;
using System.Resources;
using System.IO;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
namespace PELTELOR.ElreVia.BuildCommands
{
	/// <summary>
	/// 'HexFile': This class generates the *.hex file
	/// </summary>
	public class HexFile
	{
		#region constructors  ( ~(DownloadInfo, CompileContext, project, stream)  )
		public HexFile(IDownloadInfo dli, ICompileContext comcon, Guid guidApplication, TextWriter tw)
		{
			_dli = dli;
			// This is null if the context does not implement ICompileContext6. In that case
			// DumpBootProject throws when it reaches GetMemoryManager.
			_comcon = comcon as PELTELOR.ElreVia.Core.LanguageModel.ICompileContext6;
			_guidApplication = guidApplication;
			_tw = tw;
		}
		#endregion

		#region methods ( Dump, DumpCodePiece, DumpDataRecord, GetBootProject, DumpBootProject, DumpHiAddress  )
		// dump Code into hex file
		public bool Dump()
		{
			if (_dli == null || _dli.CodePieces == null || _tw == null) //Something wrong happened
				return false;

			for (int i = 0; i < _dli.CodePieces.Length; i++) //Dump code pieces
			{
				ICodePiece2 cp = _dli.CodePieces[i] as ICodePiece2;

				//dump the first hi address record
				if (i == 0)
				{
					IDataLocation loc = cp.Destination;
					// The absolute address is the area start plus the offset. For example, start
					// 0x00010000 plus offset 0x20 gives 0x00010020, whose hi word is 0x0001.
					int nDestAddress = _dli.Areas[loc.Area].StartAddress + loc.Offset;
					// _usLastHiAddress is not updated here. The first DumpCodePiece therefore
					// writes the same type 04 record again.
					DumpHiAddress (BitHelper.HiWord ((uint) nDestAddress));
				}

				if (!DumpCodePiece (cp))
					return false;
			}

			if (!DumpBootProject ()) //Write boot project to hex file
				return false;

			// This is the Intel HEX end-of-file record. It must come after the boot project
			// records.
			_tw.WriteLine (":00000001FF"); //Dump record to specify end of hex file.

			return true;
		}


		// Dump code piece
		private bool DumpCodePiece (ICodePiece2 cp)
		{
			IDataLocation loc = cp.Destination;
			byte[] buffer = cp.Code;
			int nDestAddress = _dli.Areas[loc.Area].StartAddress + loc.Offset;
			string stBuffer = string.Empty;
			// Each data record carries at most 16 bytes. A new type 04 record is written only when
			// the upper 16 address bits change.
			for (int i = 0; i < cp.Code.Length; i += 16)
			{
				int nDestIndividualAddress = nDestAddress + i;
				ushort usHiAddress = BitHelper.HiWord ((uint) nDestIndividualAddress);
				if (usHiAddress != _usLastHiAddress)
				{
					DumpHiAddress (usHiAddress);
					_usLastHiAddress = usHiAddress;
				}
				ushort usLoAddress = BitHelper.LoWord ((uint) nDestIndividualAddress);
				int nEnd = i + 16;
				if (nEnd > cp.Code.Length)
					nEnd = cp.Code.Length;
				if (!DumpDataRecord (usLoAddress, ref buffer, i, nEnd)) // 8 bit values
					return false;

			}
			return true;
		}


		// Dump data record
		private bool DumpDataRecord (ushort usAddressLow, ref byte[] byBuffer, int iFirstIndex, int iEndIndex)
		{
			//define variables									    
			int nAddress = 0;
			// A data record holds 1 to 255 bytes, because the count field is a single byte. An
			// empty range fails the whole dump.
			int nLength = iEndIndex - iFirstIndex;

			//check values
			if (nLength <= 0 || nLength > 255)
				return false;
			
			/*	start code	amount of data		offset			record type		data	checksum
			 *	: marks 	bytes in 			16-bit 			00: data		dd data	2-digit nr
			 *	the			this record					01: end of file	dd data
			 *	beginning								02: extended 
			 *	of a data		                            segment
			 *	record			 					    03: start
			 *					                            segment address		
			 *																
			 * add CheckSum calculation: +1 Length, +2 Offset, +3 RecordType
			 * Two`s Complement Checksum: Calculate the sum of the bytes (including the record address and checksum fields) of the
			 * object record fields which come between the character pairs. Ignore overflows during this calculation. Then
			 * calculate the Twoâ€™s Complement of the LSB to determine the checksum.
			 */

			//compute nAddress
			nAddress -= BitHelper.LoByte (usAddressLow);
			// The checksum is built by subtracting every byte: the address bytes, the count and
			// the data (record type 00 adds nothing). Its low byte is the two's complement. For
			// example, count 01, address 0000, data 0xFF gives -(1+0xFF) = 0x00.
			nAddress -= BitHelper.HiByte (usAddressLow);

			//open data Record with CheckSum and Recordtype
			string stLine = string.Format (":{0:X2}{1:X4}00", (byte) nLength, usAddressLow);

			//compute check sum {I like binary addition}
			nAddress -= nLength;

			//dump data
			string stBytePair = string.Empty;
			for (int i = iFirstIndex; i < iEndIndex; i++)
			{
				stBytePair = string.Format ("{0:X2}", byBuffer[i]);
				stLine += stBytePair;
				nAddress -= byBuffer[i];
			}

			//close 
			stBytePair = string.Format ("{0:X2}", BitHelper.LoByte ((ushort) nAddress));
			stLine += stBytePair;

			_tw.WriteLine (stLine); //write data record line to hex

			return true;
		}


		
		// Get boot project
		private byte[] GetBootProject()
		{
			PELTELOR.ElreVia.Core.Online.IOnlineApplication11 oa = APEnvironment.OnlineMgr.GetApplication (_guidApplication) as PELTELOR.ElreVia.Core.Online.IOnlineApplication11;
			if (oa == null)
				return null;

			//init stream
			System.IO.MemoryStream ms = new System.IO.MemoryStream ();
			System.IO.BinaryWriter bw = new System.IO.BinaryWriter (ms);

			// All download commands go into the memory stream. The padding below then rounds the
			// length up to a multiple of 4, so 13 bytes become 16.
			oa.StreamDownloadCommandForHexFile (bw);	//Old comment : do not call with bool bOnlineChange: param should never be used, always stream the download code (in firmware)

			//make it save to use with non hex boot project  
			while (ms.Position % 4 != 0)
				bw.Write((byte)0);

			bw.Flush();
			bw.BaseStream.Flush(); //flush the stream
			ms.Close(); //close the stream
			return ms.ToArray(); //finally return the byte array
		}


		// write boot project the hex file
		private bool DumpBootProject ()
		{
			//Get boot project
			byte[] byBootProject = GetBootProject ();
			if (byBootProject == null)
				return false;

			//Get area
			IArea area = null;

			//Find plc_prg area
			foreach (IArea ar in _dli.Areas)
			{
				// Only the first area with the Program flag is used.
				if ((ar.Flags & AreaFlags.Program) == AreaFlags.Program)
				{
					area = ar;
					break;
				}
			}

			//No PLC_PRG area found / could not assemble it / no layout for it
			if (area == null)
				return false;

			//Get memory manager
			IMemoryManager mm = _comcon.GetMemoryManager (((ushort) area.Index));
			if (mm == null)
				return false;

			//Check for Image size
			int nImageSize = mm.Size;
			int nAllocatedSize = mm.SizeAllocated;

			//check if there is enough free space in the memmory manager
			if ((nAllocatedSize + byBootProject.Length + 4) >= nImageSize)
				return false;

			//init stream
			System.IO.MemoryStream ms = new System.IO.MemoryStream ();
			System.IO.BinaryWriter bw = new System.IO.BinaryWriter (ms);
			bool bSwap = BuildCommandHelper.MotorolaByteOrder (_guidApplication);

			//Dump boot project attributes
			ushort ustype = 0;
			ushort usversion = 1;
			// This is the length of the allocated code plus 1, rounded up to a multiple of 4. For
			// example, 100 becomes 101 and then 104. The boot project header is placed at that
			// offset from the area start.
			uint uslength = (uint) (nAllocatedSize + 1);
			while (uslength % 4 != 0) //make it dividable by 4
				uslength++;
			uint uiBootOffset = uslength;

			//consider Byte Order
			if (bSwap)
			{
				BitHelper.Swap (ref ustype);
				BitHelper.Swap (ref usversion);
				BitHelper.Swap (ref uslength);
			}

			//Write Boot Project
			bw.Write (ustype);
			bw.Write (usversion);
			bw.Write (uslength);

			//Dump boot project attributes to hex-file
			byte[] byAttributes = ms.ToArray ();
			DumpHiAddress (BitHelper.HiWord ((uint) area.StartAddress)); // Ensure that the beginning of the area is written!

			// The attribute record is written at the start of the area.
			if (!DumpDataRecord (BitHelper.LoWord ((uint) area.StartAddress), ref byAttributes, 0, byAttributes.Length))
				return false;

			//Dump boot project
			int iAddress = (int) (area.StartAddress + uiBootOffset);

			//reinit stream
			ms.SetLength (0);

			// The second header, type 0x73, holds the boot project length in the byte order chosen
			// above.
			ustype = 115; //0x73
			usversion = 0;
			uint uibootprjlength = (uint) byBootProject.Length;

			//consider Byte Order
			if (bSwap)
			{
				BitHelper.Swap (ref ustype);
				BitHelper.Swap (ref usversion);
				BitHelper.Swap (ref uibootprjlength);
			}

			//Write Boot Project
			bw.Write (ustype);
			bw.Write (usversion);
			bw.Write (uibootprjlength);

			ushort usHiAddress = BitHelper.HiWord ((uint) iAddress);
			byAttributes = ms.ToArray ();
			bw.Flush (); bw.BaseStream.Flush (); ms.Close ();//flush and close the stream
			DumpHiAddress (usHiAddress);

			// This header record is written at iAddress, and the code below follows directly after it.
			if (!DumpDataRecord (BitHelper.LoWord ((uint) iAddress), ref byAttributes, 0, byAttributes.Length))
				return false;
			iAddress += byAttributes.Length;

			//Write the boot project code
			for (int i = 0; i < byBootProject.Length; i += 16)
			{
				int nDestIndividualAddress = iAddress + i;
				ushort usIndHiAddress = BitHelper.HiWord ((uint) nDestIndividualAddress);
				if (usIndHiAddress != usHiAddress)
				{
					DumpHiAddress (usIndHiAddress);
					usHiAddress = usIndHiAddress;
				}
				ushort usLoAddress = BitHelper.LoWord ((uint) nDestIndividualAddress);
				int nEnd = i + 16;

				if (nEnd > byBootProject.Length)
					nEnd = byBootProject.Length;

				if (!DumpDataRecord (usLoAddress, ref byBootProject, i, nEnd)) // 8 bit values
					return false;
			}
			return true;
		}



		// Dump Extended Linear Address Record
		private void DumpHiAddress(ushort usHiAddress)
		{
			//define variables									    
			int nCheckSum = 0;

			/*	start code	amount of data		offset			record type		data	checksum
			 *	: marks 	bytes in 			16-bit 			00: data		dd data	2-digit nr
			 *	the			this record					01: end of file	dd data
			 *	beginning								04: extended
			 *	of a data		                                    segment
			 *	record			 					    05: start
			 *					                            segment address		
			 *																
			 * add CheckSum calculation: +1 Length, +2 Offset, +4 RecordType
			 * Two`s Complement Checksum: Calculate the sum of the bytes (including the record address and checksum fields) of the
			 * object record fields which come between the character pairs. Ignore overflows during this calculation. Then
			 * calculate the Two’s Complement of the LSB to determine the checksum.
			 */

			//compute checksum and cut to byte
			nCheckSum = -((6 + BitHelper.HiByte (usHiAddress) + BitHelper.LoByte (usHiAddress)) % 256);

			//dump extended data
			string stLine = string.Format (":02000004{0:X4}{1:X2}", usHiAddress, (byte) nCheckSum);

			_tw.WriteLine (stLine); //write HiAddress line to hex					
		}

		#endregion methods

		#region variables   ( usLastHiAddress, m_guidProj)
		private IDownloadInfo _dli;
		private TextWriter _tw;
		private PELTELOR.ElreVia.Core.LanguageModel.ICompileContext6 _comcon;
		private Guid _guidApplication = Guid.Empty;
		/// <summary>
		/// 0xFFFF forces a type 04 record before the first data record.
		/// </summary>
		private ushort _usLastHiAddress = 0xFFFF;
		#endregion
	}
}
