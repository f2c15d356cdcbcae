/*
 * Computes CRC-32 checksums that fingerprint a signature or a variable's type by serialising its
 * layout into a byte stream and checksumming the bytes. BuildCRC for a signature writes the name,
 * the POU type, then each variable's name and type through Write, which recurses into base,
 * element and user-defined types. User-defined types are hashed by a nested BuildCRC call and
 * cached in calccrc by name, so each is computed once per dictionary. The shared stackWaiting
 * holds the signatures currently being hashed, and CheckStack uses it to break recursive type
 * cycles.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.GVLObject
{
	/// <summary>
	/// Lookup table for a reflected CRC-32 with polynomial 0x04C11DB7, the form used by CRCSum's
	/// byte-at-a-time update.
	/// </summary>
	class CRCTable
	{
		/// <summary>
		/// Every construction rebuilds the entries in the static crcTab, giving the same values
		/// each time.
		/// </summary>
		internal CRCTable()
		{
			CRC32Init();
		}

		//----------------------------------------------------------------------


		private void CRC32Init() 
		{
			// get Lookup Table
			uint polynomial = 0x04c11db7;

			// Each entry is built MSB-first on the bit-reversed index, then the result is
			// reversed, which yields the reflected table. Example: i = 128 reverses to 1, which
			// shifted left by 24 gives 0x01000000. The top bit appears on the eighth step, giving
			// 0x04C11DB7, and reversing that gives crcTab[128] = 0xEDB88320.
			for(uint i = 0;i < 256;i++)
			{
				uint crc = Reverse(i, 8) << 24;
				for (int j = 0; j < 8; j++)
				{ 
					if ((crc & 0x80000000) != 0)
					{
						crc = (crc << 1) ^ polynomial;
					}
					else
					{
						crc <<= 1;
					}
				}
				crcTab[i] = Reverse(crc, 32);
			}
		}
		//----------------------------------------------------------------------
		private static uint Reverse(uint uiValue, int iBits)
		{
			uint tmp = 0;

			// Takes the low iBits bits of uiValue in reverse order. Example: Reverse(0b011, 3)
			// yields 1, then 3, then 6 (0b110).
			for (int i = 0; i < iBits; i++)
			{
				tmp = (tmp << 1) | ((uiValue >> i) & 1);
			}
			return tmp;
		}

		//----------------------------------------------------------------------
		/// <summary>
		/// returns a value from crc-Table for CRC-Calculation
		/// </summary>
		public uint this[uint i]
		{
			get
			{
				return crcTab[i];
			}
			set
			{
				crcTab[i] = value;
			}
		}

		/// <summary>
		/// Static, so it is shared by all instances and filled by any constructor call.
		/// </summary>
		private static uint[] crcTab = new uint[256];
	}


	/// <summary>
	/// Running CRC-32 state. BuildCRC uses a fresh instance per checksum because the register
	/// starts at all ones and CRC32Finish alters it.
	/// </summary>
	class CRCSum
	{
		private uint uiCRCSum = 0xFFFFFFFF;

		public CRCSum()
		{
			
		}
		 
		//---------------------------------------------
	/// <summary>
	/// calculation of CRC
	/// </summary>
		public uint CRC32Finish(byte[] bBuffer, int iSize)
		{
			// Feeds the final buffer into the register before the final inversion, so a single
			// call over the whole buffer gives the complete checksum.
			CRC32Update(bBuffer, iSize);

			// Final XOR of the standard CRC-32. Together with the all-ones start, this means a
			// zero-length input gives 0.
			uiCRCSum ^= 0xFFFFFFFF;
			return uiCRCSum;
		}

		//--------------------------------------------------
	/// <summary>
	///  calculation of CRC for each array byte
	/// </summary>
		public void CRC32Update(byte[] bBuffer, int iSize)
		{

			int i = 0;
			// Consumes exactly iSize bytes from index 0, so iSize must not exceed bBuffer.Length.
			// Zero or negative sizes leave the register unchanged.
			while (iSize-- > 0)
			{
				// Reflected update: the low register byte XORed with the data byte picks a table
				// entry, which is XORed into the register shifted right by 8.
				uiCRCSum = (uiCRCSum >> 8) ^ _crcTable[(uiCRCSum & 0xFF) ^ bBuffer[i]];
				i++;
			}
		}

		//---------------------------------------------------
		private uint SWAP32u(uint uiValue) 
		{
			// Reverses the byte order of a 32-bit value, for example 0x11223344 becomes
			// 0x44332211.
			return (uiValue & 0xFF000000) >> 0x18 | 
				((uiValue & 0xFF0000) >> 8 | (uiValue & 0xFF00) << 8 | (uiValue & 0xFF) << 0x18);
		}

		//--------------------------------------------------
		static CRCTable _crcTable = new CRCTable();
	}
    
    class CRCCalculation
    {
	    /// <summary>
	    /// converts a (unicode)string to an array of ascii chars including a trailing 0x00 byte
	    /// </summary>
        public static void Write(BinaryWriter binwriter, string st)
        {
            Encoding encoding = Encoding.ASCII;

            // A new char array holds '\0', so this writes the single terminating zero byte after
            // the string. Characters outside ASCII are encoded by Encoding.ASCII as '?'.
            char[] chtmp = new char[1];

            binwriter.Write(encoding.GetBytes(st));

            binwriter.Write(encoding.GetBytes(chtmp));
        }
        /// <summary>
        /// Returns false when signtoCheck is already on the stack of signatures being hashed,
        /// meaning a nested type refers back to one of its containers.
        /// </summary>
        private static bool CheckStack(ISignature signtoCheck, Stack stackWaiting)
        {
            bool isV354 = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 4, 0);
            bool isV345070ff = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 5, 70);
            bool isV35 = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 0, 0);
            bool isGreaterEqual35_70ffTo354And35 = ((isV345070ff && !isV35) || isV354);
            foreach (ISignature iosign in stackWaiting)
            {
                // Under that gate, two signatures that both have Id -1 are treated as the same
                // only when they are the same object. Otherwise equal Ids count as a match.
                if (isGreaterEqual35_70ffTo354And35 && (iosign.Id == -1) && (signtoCheck.Id == -1))
                {
                    if (iosign == signtoCheck)
                        return false;
                }
                else if (iosign.Id == signtoCheck.Id)
                    return false;    // nested call!
            }
            return true;
        }

        public static long GetAnyLong(ILiteralValue litval)
        {
            // A missing literal becomes 0. Unsigned values are cast to long, so values above
            // long.MaxValue wrap to negative.
            if (null == litval)
            {
                return 0;
            }
            if (litval.KindOf == KindOfLiteral.Unsigned)
            {
                return (long)litval.UnsignedLong;
            }
            else
            {
                return litval.SignedLong;
            }
        }
        internal static bool IsStackVariable(ISignature sign, IVariable var)
        {

            // True for VAR_IN_OUT variables and hidden constant initial values in any POU. Plain
            // inputs count only in functions and FB methods.
            return (var.GetFlag(VarFlag.InOut)
                    || var.GetFlag(VarFlag.ConstInitValueHidden)
                    || (var.GetFlag(VarFlag.Input)
                        && ((sign.POUType == Operator.Function)
                           || (sign.POUType == Operator.FBMethod))));
        }

        /// <summary>
        /// Writes the type class code first and then class-specific data, recursing through
        /// pointer, reference, subrange and array bases down to a leaf type. Returns false when a
        /// string length cannot be evaluated or a user-defined type's signature is not found.
        /// PointerFound is only ever set, never cleared.
        /// </summary>
        public static bool Write(BinaryWriter binwriter, Stack stackWaiting, IVariable variable, IType ctype, IPreCompileContext comcon, IPrecompileScope4 scope, ref bool PointerFound, LDictionary<string, uint> calccrc)
        {
            bool isV354 = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 4, 0);
            bool isV345061ff = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 5, 61);
            bool isV35 = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 0, 0);
            bool isGreaterEqual35_61ffTo354And35 = ((isV345061ff && !isV35) || isV354);
            bool isV3511 = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 11, 0);

            binwriter.Write((int)ctype.Class);

            switch (ctype.Class)
            {
            	case TypeClass.DCT_Pointer:
                    // Below the 3.5.11 gate any pointer sets PointerFound. From that gate on, a
                    // pointer belonging to a VAR_IN_OUT variable does not.
                    if (isV3511 == false)
                        PointerFound = true;
                    else
                    {
                        if (!variable.GetFlag(VarFlag.InOut))
                            PointerFound = true;
                    }
                    // Outside the version gate, pointer, reference and subrange types contribute
                    // only their class code. Inside it, their base type's bytes follow as well.
                    if(isGreaterEqual35_61ffTo354And35)
                        return Write(binwriter, stackWaiting, variable, ((IPointerType)ctype).Base, comcon, scope, ref PointerFound, calccrc);
                    break;
                case TypeClass.DCT_Reference:
                    if (isGreaterEqual35_61ffTo354And35)
                        return Write(binwriter, stackWaiting, variable, ((IReferenceType)ctype).Base, comcon, scope, ref PointerFound, calccrc);
                    break;
                case TypeClass.DCT_SubRange:
                    if (isGreaterEqual35_61ffTo354And35)
                        return Write(binwriter, stackWaiting, variable, ((ISubrangeType2)ctype).BaseType as IType, comcon, scope, ref PointerFound, calccrc);
                    break;
                case TypeClass.DCT_String:
                    if (isGreaterEqual35_61ffTo354And35)
                    {
                        IStringType strtype = ctype as IStringType;
                        // A string without a length expression writes nothing beyond its class
                        // code. Otherwise the constant length is written as an 8-byte value.
                        if (null != strtype.LengthExpression)
                        {
                            ILiteralValue lit2 = (strtype.LengthExpression as IExpression2).Literal(scope);
                            if (null == lit2)
                                return false;
                            if (lit2.KindOf == KindOfLiteral.Unsigned)
                                binwriter.Write(lit2.UnsignedLong);
                            else
                                binwriter.Write(lit2.SignedLong);
                        }
                    }
                    break;
                case TypeClass.DCT_WString:
                    if (isGreaterEqual35_61ffTo354And35)
                    {
                        IWStringType strtype = ctype as IWStringType;
                        if (null != strtype.LengthExpression)
                        {
                            ILiteralValue lit2 = (strtype.LengthExpression as IExpression2).Literal(scope);
                            if (null == lit2)
                                return false;
                            if (lit2.KindOf == KindOfLiteral.Unsigned)
                                binwriter.Write(lit2.UnsignedLong);
                            else
                                binwriter.Write(lit2.SignedLong);
                        }
                    }
                    break;
                case TypeClass.DCT_Array:
                    IArrayType at = ctype as IArrayType;
                    foreach (IArrayDimension ad in at.Dimensions)
                    {
                        // Bounds are written as longs and only while they fold to literals. A
                        // non-literal lower bound skips both bounds of that dimension. The element
                        // type is always recursed into, with or without the gate.
                        ILiteralValue val = (ad.LowerBorder as IExpression2).Literal(scope);
                        if (null != val)
                        {
                            binwriter.Write(CRCCalculation.GetAnyLong(val));

                            val = (ad.UpperBorder as IExpression2).Literal(scope);
                            if (null != val)
                            {
                                binwriter.Write(CRCCalculation.GetAnyLong(val));
                            }
                        }
                    }
                    return Write(binwriter, stackWaiting, variable, at.Base as IType, comcon, scope, ref PointerFound, calccrc);
                case TypeClass.DCT_UserDef:
                    {
                        IUserdefType2 udt = ctype as IUserdefType2;

                        // A cache hit writes the stored 4-byte checksum, so a type is hashed once
                        // per calccrc dictionary.
                        if (calccrc.ContainsKey(udt.NameExpression.ToString()))
                        {
                            binwriter.Write(calccrc[udt.NameExpression.ToString()]);
                        }
                        else
                        {
                            ISignature sign = (scope as IPrecompileScope2).FindSignatureGlobal(udt.NameExpression);
                            if (null == sign)
                                return false;
                            // The nested BuildCRC pushes onto the same stackWaiting, so types
                            // reached through it see every enclosing signature.
                            if (CheckStack(sign, stackWaiting))
                            {
                                uint uiLocalCheckSum;
                                BuildCRC(sign, stackWaiting, comcon, out uiLocalCheckSum, ref PointerFound, calccrc);
                                calccrc.Add(udt.NameExpression.ToString(), uiLocalCheckSum);
                                binwriter.Write(uiLocalCheckSum);
                            }
                            else
                            {
                                // On a recursive reference, BinaryWriter writes the name with a
                                // length prefix instead of a checksum, which ends the cycle.
                                binwriter.Write(sign.Name);
                            }
                        }
                        break;
                    }
            }
            return true;
        }
        public static bool BuildCRC(IVariable variable, IType type, IPreCompileContext precomcon, out uint uiCRC, ref bool PointerFound, LDictionary<string, uint> calccrc)
        {
            // Uses a scope created for Guid.Empty and a new, empty stack of pending signatures.
            IPrecompileScope4 scope = precomcon.CreatePrecompileScope(Guid.Empty) as IPrecompileScope4;

            uiCRC = 0;

            MemoryStream memstream = new MemoryStream();
            BinaryWriter binwriter = new BinaryWriter(memstream);
            if (false == Write(binwriter, new Stack(), variable, type, precomcon, scope, ref PointerFound, calccrc))
                return false;
            binwriter.Flush();
            memstream.Flush();

            // GetBuffer returns the stream's internal array, and its whole length is passed to the
            // checksum.
            byte[] dataarray = memstream.GetBuffer();
            CRCSum crcSum = new CRCSum();
            uiCRC = crcSum.CRC32Finish(dataarray, dataarray.Length);
           
            return true;
        }
        public static bool BuildCRC(ISignature sign, Stack stackWaiting, IPreCompileContext precomcon, out uint uiCRC, ref bool PointerFound, LDictionary<string, uint> calccrc)
        {
            IPrecompileScope4 scope = precomcon.CreatePrecompileScope(sign.ObjectGuid) as IPrecompileScope4;

            uiCRC = 0;

            MemoryStream memstream = new MemoryStream();
            BinaryWriter binwriter = new BinaryWriter(memstream);

            // A signature with the external-name attribute is identified by that name in upper
            // case instead of its own name.
            if (sign.HasAttribute(CompileAttributes.ATTRIBUTE_EXTERNAL_NAME))
            {
                string strExtName = (sign.GetAttributeValue(CompileAttributes.ATTRIBUTE_EXTERNAL_NAME)).ToUpperInvariant();
                Write(binwriter, strExtName);
            }
            else
            {
                Write(binwriter, sign.Name);
            }
            binwriter.Write((int)sign.POUType);
            // Stays pushed while the variables are written, so CheckStack can detect types that
            // lead back to this signature.
            stackWaiting.Push(sign);
            bool retvalue = true;
            foreach (IVariable3 variable in sign.All)
            {
                string strName = variable.Name;
                if (sign.POUType == Operator.Function || sign.POUType == Operator.FBMethod)
                {
                    // In functions and methods, the variable that shares the signature's name is
                    // written under the upper-cased external name instead.
                    if (sign.HasAttribute(CompileAttributes.ATTRIBUTE_EXTERNAL_NAME))
                    {
                        if (sign.Name == strName)
                        {
                            strName = sign.GetAttributeValue(CompileAttributes.ATTRIBUTE_EXTERNAL_NAME).ToUpperInvariant();
                        }
                    }
                }
                Write(binwriter, strName);
                if (variable.Type == null)
                    retvalue = false;
                else
                {
                    // A failure only sets retvalue, so the loop still finishes and the Pop below
                    // always runs before returning.
                    if (false == Write(binwriter, stackWaiting, variable, variable.Type, precomcon, scope, ref PointerFound, calccrc))
                        retvalue = false;
                }
            }
            stackWaiting.Pop();
            // On failure uiCRC stays 0 and no checksum is computed.
            if (retvalue == false)
                return retvalue;
            binwriter.Flush();
            memstream.Flush();

            byte[] dataarray = memstream.GetBuffer();
            CRCSum crcSum = new CRCSum();
            uiCRC = crcSum.CRC32Finish(dataarray, dataarray.Length);

            return true;
        }
    }
}
