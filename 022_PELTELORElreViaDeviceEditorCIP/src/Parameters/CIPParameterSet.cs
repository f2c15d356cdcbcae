/*
 * Reads and writes parameters of one parameter set by id, and creates new struct and array
 * parameters in it. Each Read method wraps the parameter in a typed ParameterType subclass, whose
 * Parameter setter parses the value at once. The Write overloads turn .NET values into IEC value
 * text through ConvertIEC before assigning it. The Create methods add a read-only parameter and
 * return a wrapper; on failure they return an empty wrapper.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;
using System;

namespace PELTELOR.ElreVia.DeviceEditorCIP.Parameters
{
    /// <summary>
    /// This class is a wrapper for the parameter set and generates standardized parameters 
    /// </summary>
    class CIPParameterSet
    {
        /// <summary>
        /// All reads, writes and creations go through this set; the constructor does not check it
        /// for null.
        /// </summary>
        IParameterSet2 pset = null;
        public CIPParameterSet(IParameterSet2 pset)
        {
            this.pset = pset;
        }

        /// <summary>
        /// The wrapper parses the value when Parameter is assigned. If GetParameter yields null,
        /// Exists is false and the typed value stays at its default.
        /// </summary>
        public ArrayParameter<T> ReadArray<T>(long paramID)
            where T : IConvertible
        {
            return new ArrayParameter<T>() { Parameter = pset.GetParameter(paramID) };
        }

        public StructParameter ReadStruct(long paramID)
        {
            return new StructParameter() { Parameter = pset.GetParameter(paramID) };
        }

        public NumberParameter<T> ReadNumber<T>(long paramID)
            where T : IConvertible
        {
            return new NumberParameter<T>() { Parameter = pset.GetParameter(paramID) };
        }

        public RangeParameter<T> ReadRange<T>(long paramID)
            where T : IConvertible
        {
            return new RangeParameter<T>() { Parameter = pset.GetParameter(paramID) };
        }

        public BooleanParameter ReadBool(long paramID)
        {
            return new BooleanParameter() { Parameter = pset.GetParameter(paramID) };
        }

        public StringParameter ReadString(long paramID)
        {
            return new StringParameter() { Parameter = pset.GetParameter(paramID) };
        }

        public EnumerationParameter<T> ReadEnumeration<T>(long paramID)
            where T :  IConvertible
        {
            return new EnumerationParameter<T>() { Parameter = pset.GetParameter(paramID) };            
        }

        /// <summary>
        /// Only a 4-byte array becomes text such as "[10, 0, 0, 1]". Any other length, or null,
        /// gives null, which the string overload then handles.
        /// </summary>
        public void Write(long paramID, byte[] ipBytes)
        {
            string txt = ParamUtil.CreateArrayStringFromIP(ipBytes);
            Write(paramID, txt);
        }
        
        /// <summary>
        /// Ids not found in the set are silently ignored.
        /// </summary>
        public void Write(long paramID, string txt)
        {
            IParameter param = pset.GetParameter(paramID);
            if (param != null)
            {
                TypeClass tc = ConvertIEC.GetTypeClass(param.BaseType);
                if (tc == TypeClass.StringSingleByte)
                {
                    // The IEC converter escapes dollar signs and quotes inside txt with '$'.
                    param.Value = ConvertIEC.Format(txt ?? string.Empty, param);
                }
                else
                {
                    // Other types take txt verbatim, so it must already be IEC value text such as
                    // "16#FF" or "[1,2]".
                    param.Value = txt;
                }               
            }
        }

        public void Write(long paramID, bool boolValue)
        {
            IParameter param = pset.GetParameter(paramID);
            if (param != null)
            {
                // Format goes through the IEC bool converter only when the base type's class is
                // Bool; otherwise it uses the value's ToString.
                string val = ConvertIEC.Format(boolValue, param);
                param.Value = val;
            }
        }

        public void Write(long paramID, object value)
        {
            IParameter param = pset.GetParameter(paramID);
            if (param != null)
            {
                string converted = ConvertIEC.Format(value, param);
                param.Value = converted;
            }
        }

        /// <summary>
        /// Any exception during creation is swallowed. The wrapper is then returned with Parameter
        /// unset, so callers should check Exists.
        /// </summary>
        public StructParameter CreateStruct(long parameterID, string structType, string structName, IParameterSection section)
        {
            StructParameter param = new StructParameter();
            try
            {
                IStringRef iname = pset.StringTable.CreateStringRef("", "", structName);
                IStringRef idescr = pset.StringTable.CreateStringRef("", "", "");
                // Created as read-only both online and offline, with no I/O channel.
                param.Parameter = pset.AddParameter(parameterID, iname, idescr, AccessRight.Read, AccessRight.Read, ChannelType.NoChannel, structType, section);
            }
            catch
            {
            }
            return param;
        }

        public ArrayParameter<T> CreateArray<T>(long parameterID, string arrayType, int numElements, string arrayName, IParameterSection section)
            where T : IConvertible
        {
            ArrayParameter<T> param = new ArrayParameter<T>();
            try
            {
                // For example, numElements 4 and arrayType "BYTE" give "std:ARRAY[0..3] OF BYTE".
                string stArrType = string.Format("std:ARRAY[0..{0}] OF " + arrayType, numElements - 1);
                IStringRef iname = pset.StringTable.CreateStringRef("", "", arrayName);
                IStringRef idescr = pset.StringTable.CreateStringRef("", "", "");
                pset.AddParameter(parameterID, iname, idescr, AccessRight.Read, AccessRight.Read, ChannelType.NoChannel, stArrType, section);
                // The parameter is re-read from the set so the wrapper parses its stored initial
                // value. If that parse throws, the catch returns the empty wrapper created above.
                param = ReadArray<T>(parameterID);
            }
            catch
            {
            }
            return param;
        }
    }
}
