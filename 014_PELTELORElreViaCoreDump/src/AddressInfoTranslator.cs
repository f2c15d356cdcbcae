/*
 * Turns a monitored variable's address description from the compiler into its raw bytes, read from
 * the sections of a core dump. GetRawValue starts at the expression's address info, and
 * TranslateAddressInfoToValue sends each kind of address info to its own Tr method. Composite
 * kinds (dereference, component, bit, array, operator) call back into the dispatcher for their
 * base, index or operand, so nested descriptions are resolved depth-first down to absolute or
 * stack-relative reads. Every raw-to-value and value-to-raw conversion uses the same application
 * GUID and byte order, both set in the constructor.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.CoreDump
{
    class AddressInfoTranslator
    {
        // used for conversion of data types
        private Guid _appGuid;

        private IMonitoringExpression _monExp;
        private TableOfContents _toc;
        private ICompileContext10 _comcon;
        private ILanguageModelBuilder5 _lmb;
        private IType _pointerType;
        /// <summary>
        /// Byte order of the dump's target, passed to every ConvertRaw and ConvertToRaw call so
        /// bytes are read and written the way the target stores them.
        /// </summary>
        private ByteOrder _bo;

        /// <summary>
        /// The table of contents supplies every section that bytes are read from; the compile
        /// context supplies the pointer size and the code generator's byte-order flag.
        /// </summary>
        internal AddressInfoTranslator(Guid appGuid, ICompileContext10 comcon, IMonitoringExpression monExp, TableOfContents toc, ByteOrder bo)
        {
            _appGuid = appGuid;
            _comcon = comcon;
            _monExp = monExp;
            _toc = toc;
            _bo = bo;
            _lmb = SystemInstances.LanguageModelMgr.CreateLanguageModelBuilder() as ILanguageModelBuilder5;
            // A pointer is read as the unsigned integer of the target's pointer size.
            _pointerType = _lmb.CreateSimpleType(comcon.PointerSize == 4 ? TypeClass.UDInt : TypeClass.ULInt);
        }

        internal byte[] GetRawValue()
        {
            // Entry point: the wrapper is built without an explicit size, so the root read uses
            // whatever size the wrapper derives itself.
            return TranslateAddressInfoToValue(new AddressInfoWrapper(_monExp.VarRef.AddressInfo));
        }

        private byte[] TranslateAddressInfoToValue(AddressInfoWrapper aiw)
        {
            // The first matching interface wins, so an address info implementing several of these
            // interfaces is handled by the earliest branch.
            if (aiw.AddressInfo is IAbsoluteAddressInfo)
            {
                return TrAbsoluteAddressInfo(aiw);
            }
            else if (aiw.AddressInfo is IStackRelativeAddressInfo2)
            {
                return TrStackRelativeAddressInfo(aiw);
            }
            else if (aiw.AddressInfo is IDeRefAccessInfo2)
            {
                return TrDerefAccessInfo(aiw);
            }
            else if (aiw.AddressInfo is ICompoAddressInfo)
            {
                return TrCompoAddressInfo(aiw);
            }
            else if (aiw.AddressInfo is IBitAddressInfo)
            {
                return TrBitAddressInfo(aiw);
            }
            else if (aiw.AddressInfo is IArrayAccessAddressInfo2)
            {
                return TrArrayAccessAddressInfo(aiw);
            }
            else if (aiw.AddressInfo is IOperatorAddressInfo)
            {
                return TrOperatorAddressInfo(aiw);
            }
            else if (aiw.AddressInfo is ISignedConstantAddressInfo)
            {
                return TrSignedConstantAddressInfo(aiw);
            }
            else if (aiw.AddressInfo is ILiteralAddressInfo)
            {
                return TrLiteralValueAddressInfo(aiw);
            }
            throw new AddressNotTranslatableException(String.Format("Unknown type of addressinfo: {0}", aiw.AddressInfo.GetType().FullName));
        }

        private byte[] TrAbsoluteAddressInfo(AddressInfoWrapper aiw)
        {
            IAbsoluteAddressInfo adrInfo = aiw.AddressInfo as IAbsoluteAddressInfo;

            // Absolute addresses live in a global data section looked up by memory area; if that
            // area is not in the dump, the lookup gives no GlobalDataSection and translation
            // fails.
            GlobalDataSection gds = _toc.GetSectionForArea(adrInfo.Area) as GlobalDataSection;

            if (gds == null)
            {
                throw new AddressNotTranslatableException(String.Format("The Core-Dump does not contain area {0}", adrInfo.Area));
            }

            return gds.GetRawData(aiw);
        }

        private byte[] TrStackRelativeAddressInfo(AddressInfoWrapper aiw)
        {
            IStackRelativeAddressInfo3 adrInfo = aiw.AddressInfo as IStackRelativeAddressInfo3;

            // Stack-relative reads need both the call stack, to choose a frame, and the raw stack
            // bytes, to read from that frame.
            CallstackSection callStackSection = _toc.GetSection(TOC_TAGS.CALLSTACK) as CallstackSection;
            RawStackSection rawStackSection = _toc.GetSection(TOC_TAGS.RAWSTACK) as RawStackSection;
            
            if (callStackSection == null || rawStackSection == null)
            {
                throw new AddressNotTranslatableException("No stack found in the Core-Dump");
            }

            int epIndex = 0; // by default we refer to the global stackframe
            ICallStackEntry[] callStackList = callStackSection.CallStackList;

            // A zero base pointer keeps the global frame. Otherwise the first call stack entry
            // whose stack pointer equals the base pointer picks the frame; if none matches, the
            // index stays 0.
            if (adrInfo.BasePointer != 0UL)
            {
                for (int i=0; i<callStackList.Length; i++)
                {
                    ICallStackEntry2 csEntry2 = callStackList[i] as ICallStackEntry2;

                    if (csEntry2.StackPointer == adrInfo.BasePointer)
                    {
                        epIndex = i;
                        break;
                    }                        
                }
            }

            if (epIndex < 0)
            {
                throw new AddressNotTranslatableException("There is no stackframe for this variable available");
            }

            return rawStackSection.GetRawData(epIndex, aiw); 
        }

        private byte[] TrDerefAccessInfo(AddressInfoWrapper aiw)
        {                            
            IDeRefAccessInfo2 adrInfo = aiw.AddressInfo as IDeRefAccessInfo2;

            // translate pointer base
            byte[] ptrBaseRaw = TranslateAddressInfoToValue(new AddressInfoWrapper(adrInfo.Base, _comcon.PointerSize));

            // deref pointer value
            object derefPtr = SystemInstances.LanguageModelMgr.ConvertRaw(ptrBaseRaw, _pointerType, _appGuid, _bo);

            // get addressable section from received pointer value
            IIECPointerDestination ipd = _toc.GetSectionFromIECPointer(derefPtr);

            if (ipd == null)
            {
                throw new AddressNotTranslatableException("Pointer target is not inside any area");
            }
            
            // retrieve derefed pointer value - use target item size not size of addr info size!
            return ipd.DeRefPointer(derefPtr, adrInfo.Offset, aiw.Size);
        }

        private byte[] TrCompoAddressInfo(AddressInfoWrapper aiw)
        {
            ICompoAddressInfo adrInfo = aiw.AddressInfo as ICompoAddressInfo;

            // The base is read only far enough to cover this member: for Offset 4 and Size 2, six
            // bytes are requested and bytes 4 and 5 are copied.
            byte[] compoValue = TranslateAddressInfoToValue(new AddressInfoWrapper(adrInfo.Base, adrInfo.Offset + aiw.Size));

            byte[] adrInfoValue = new byte[aiw.Size];

            // for little endian or big endian target kept identical
            Array.Copy(compoValue, adrInfo.Offset, adrInfoValue, 0, aiw.Size);

            return adrInfoValue;
        }

        private byte[] TrBitAddressInfo(AddressInfoWrapper aiw)
        {
            IBitAddressInfo adrInfo = aiw.AddressInfo as IBitAddressInfo;

            byte[] tmpValue = TranslateAddressInfoToValue(new AddressInfoWrapper(adrInfo.Base));

            // For BitOffset 11 the byte is 11 / 8 = 1 and the bit is 11 % 8 = 3.
            int tmpIdx = adrInfo.BitOffset / 8;
            int bitIdx = adrInfo.BitOffset % 8;

            // With Motorola byte order the byte index counts from the high end: with Size 4, byte
            // 1 becomes 4 - 1 - 1 = 2.
            if (_comcon.Codegenerator.MotorolaByteOrder)
            {
                // motorola byte order: count bytes from the other end
                tmpIdx = adrInfo.Size - 1 - tmpIdx;
            }

            // The result is always one byte, holding 1 if the chosen bit is set and 0 if not.
            return new byte[] {((tmpValue[tmpIdx] & (1<<bitIdx)) != 0) ? (byte)1 : (byte)0};
        }

        private byte[] TrArrayAccessAddressInfo(AddressInfoWrapper aiw)
        {
            IArrayAccessAddressInfo2 adrInfo = aiw.AddressInfo as IArrayAccessAddressInfo2;

            int depth = adrInfo.Indexes.Length;
            // factor[i] is the byte stride of dimension i; each inner dimension's stride
            // multiplies the next one's by its element count. For ARRAY[1..3, 0..4] of 2-byte
            // elements: factor[2] = 2, factor[1] = 2 * 5 = 10, factor[0] = 10 * 3 = 30.
            int[] factor = new int[depth + 1];

            // last factor == size
            factor[depth] = adrInfo.BaseSize;

            int offset = 0;

            for (int i = depth - 1; i >= 0; i--)
            {
                IArrayBounds ab = adrInfo.Bounds[i];
                factor[i] = factor[i + 1] * (int)(ab.UpperBound - ab.LowerBound + 1);
            }

            // first factor = total size of array
            offset = factor[0];

            // retrieve base raw value
            byte[] baseRaw = TranslateAddressInfoToValue(new AddressInfoWrapper(adrInfo.Base, offset));
            
            // normalize access
            int index = 0;
            for (int i = depth - 1; i >= 0; i--)
            {
                IArrayBounds ab = adrInfo.Bounds[i];
                IAddressInfo ai = adrInfo.Indexes[i];
                // Each index is itself an address info, resolved and converted to a typed value,
                // so indexes can be constants, variables or expressions.
                dynamic dynVal = ReadIECVariableValue(ai);

                // Dynamic arithmetic on the index value; for indexes (2, 3) in the example: (3 -
                // 0) * 2 + (2 - 1) * 10 = 16, so bytes 16 and 17 are copied.
                index += (dynVal - (int)ab.LowerBound) * factor[i + 1];
            }

            // segment the (partially) raw data
            byte[] nraw = new byte[adrInfo.BaseSize];
            Array.Copy(baseRaw, index, nraw, 0, adrInfo.BaseSize);

            return nraw;
        }

        /// <summary>
        /// Retrieve operator address info from dump
        /// </summary>
        /// <param name="aiw">Source object</param>
        /// <returns>Raw address info object</returns>
        private byte[] TrOperatorAddressInfo(AddressInfoWrapper aiw)
        {
            IOperatorAddressInfo opAddrInfo = aiw.AddressInfo as IOperatorAddressInfo;
            // The gate also lets RetreivePropertyGetter through, which is handled first and does
            // no arithmetic.
            if (IsArithmeticOperator(opAddrInfo.Operator))
            {
                // special operator
                if (opAddrInfo.Operator == Operator.RetreivePropertyGetter)
                {
                    // Property getter access resolves to the raw bytes of its first operand,
                    // unchanged.
                    return TranslateAddressInfoToValue(new AddressInfoWrapper(opAddrInfo.Operands[0]));
                }

                // dynamically convert operands based on operator semantic
                dynamic opVal1 = ReadIECVariableValue(opAddrInfo.Operands[0]);
                // Both operands are converted to typed values; binary operators here assume
                // exactly two operands.
                dynamic opVal2 = ReadIECVariableValue(opAddrInfo.Operands[1]);
                dynamic retVal;

                // perform execution based on operator type
                switch (opAddrInfo.Operator)
                {
                    case Operator.Plus:
                        // The operations are bound at run time on the converted operand types, so
                        // integer operands follow integer rules: Div truncates, and Div or Mod by
                        // an integer zero raises DivideByZeroException.
                        retVal = opVal1 + opVal2;
                        break;
                    case Operator.Minus:
                        retVal = opVal1 - opVal2;
                        break;
                    case Operator.Mul:
                        retVal = opVal1 * opVal2;
                        break;
                    case Operator.Div:
                        retVal = opVal1 / opVal2;
                        break;
                    case Operator.Mod:
                        retVal = opVal1 % opVal2;
                        break;
                    default:
                        throw new AddressNotTranslatableException(String.Format("Operator '{0}' is not supported", opAddrInfo.Operator));
                }

                // convert back to raw based on result type
                IAddressInfo3 resAddrInfo = opAddrInfo as IAddressInfo3;
                // The result is written back in the operator node's own declared type, which may
                // differ from the runtime type of the dynamic result.
                byte[] retRaw = SystemInstances.LanguageModelMgr.ConvertToRaw(retVal, resAddrInfo.Type, _appGuid, _bo);
                return retRaw;
            }

            // operator not supported
            throw new AddressNotTranslatableException(String.Format("Operator '{0}' is not supported", opAddrInfo.Operator));
        }

        private byte[] TrSignedConstantAddressInfo(AddressInfoWrapper aiw)
        {
            ISignedConstantAddressInfo adrInfo = aiw.AddressInfo as ISignedConstantAddressInfo;

            // The type requested for the constant is not used; the value is always encoded as an
            // LREAL.
            IType realType = _lmb.CreateSimpleType(PELTELOR.ElreVia.Core.LanguageModel.TypeClass.LREAL);

            // retrieve constant value for signed constant. (No matter which type has been created, we use the largest type REAL by default (LongReal actually))
            byte[] retRaw = SystemInstances.LanguageModelMgr.ConvertToRaw(adrInfo.Value, realType, _appGuid, _bo);

            return retRaw;
        }

        private byte[] TrLiteralValueAddressInfo(AddressInfoWrapper aiw)
        {
            ILiteralAddressInfo adrInfo = aiw.AddressInfo as ILiteralAddressInfo;

            dynamic val = null;

            // The literal's kind picks which value member to read: boolean, float, signed or
            // unsigned long.
            switch (adrInfo.Value.KindOf)
            {
                case KindOfLiteral.B_BOOLEAN:
                    val = adrInfo.Value.Bool; break;
                case KindOfLiteral.REAL:
                    val = adrInfo.Value.Float; break;
                case KindOfLiteral.INTEGER:
                    val = adrInfo.Value.SignedLong; break;
                case KindOfLiteral.UNSIGNED:
                    val = adrInfo.Value.UnsignedLong; break;
                case KindOfLiteral.STRING:
                case KindOfLiteral.UNDEFINED:
                    throw new AddressNotTranslatableException(String.Format("Literals of type '{0}' are not supported", adrInfo.Value.KindOf.ToString()));
            }

            // The value is encoded in the literal's declared type, not in the type of the member
            // it was read from.
            dynamic retRaw = SystemInstances.LanguageModelMgr.ConvertToRaw(val, adrInfo.Type, _appGuid, _bo);
            return retRaw;
        }

        /// <summary>
        /// Used for array indexes and operator operands: first the raw bytes, then a typed value
        /// through the address info's own type.
        /// </summary>
        private dynamic ReadIECVariableValue(IAddressInfo adrInfo)
        {
            byte[] value = TranslateAddressInfoToValue(new AddressInfoWrapper(adrInfo));

            IAddressInfo3 ai3 = adrInfo as IAddressInfo3;
            dynamic evaluatedValue = SystemInstances.LanguageModelMgr.ConvertRaw(value, ai3.Type, _appGuid, _bo);
            
            return evaluatedValue;
        }

        /// <summary>
        /// Decides which operators TrOperatorAddressInfo will try to evaluate; any other operator
        /// is reported there as unsupported.
        /// </summary>
        private bool IsArithmeticOperator(Operator op)
        {
            switch (op)
            {
                case Operator.Plus:
                case Operator.Minus:
                case Operator.Mul:
                case Operator.RetreivePropertyGetter:
                case Operator.Div:
                case Operator.Mod:
                    return true;
            }
            return false;
        }
    }
}
