using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.OnlineManager
{
    /// <summary>
    /// Maps address info interfaces to their writers; lookups by concrete type are cached after the
    /// first search.
    /// </summary>
    static class AddressInfoWriterCollection
    {
        static AddressInfoWriterCollection()
        {
            // Order matters: the extended property interface must come before the plain property
            // interface, since the first assignable entry wins.
            s_dictItfType2Writer.Add(typeof(IAbsoluteAddressInfo), new AbsoluteAddressInfoWriter());
            s_dictItfType2Writer.Add(typeof(IPropertyAddressInfoExtended), new ExtendedPropertyAddressInfoWriter());
            s_dictItfType2Writer.Add(typeof(IPropertyAddressInfo), new PropertyAddressInfoWriter());
            s_dictItfType2Writer.Add(typeof(ICompoAddressInfo), new CompoAddressInfoWriter());
            s_dictItfType2Writer.Add(typeof(IBitAddressInfo), new BitAddressInfoWriter());
            s_dictItfType2Writer.Add(typeof(IDeRefAccessInfo2), new DeRefAddressInfoWriter());
            s_dictItfType2Writer.Add(typeof(IStackRelativeAddressInfo), new StackRelativeAddressInfoWriter());
            s_dictItfType2Writer.Add(typeof(IArrayAccessAddressInfo2), new ArrayAccessAddressInfoWriter());
            s_dictItfType2Writer.Add(typeof(IOperatorAddressInfo), new OperatorAddressInfoWriter());
            s_dictItfType2Writer.Add(typeof(ISignedConstantAddressInfo), new SignedConstantAddressInfoWriter());
            s_dictItfType2Writer.Add(typeof(IFunctionAddressInfo), new FunctionAddressInfoWriter()); 
            // This entry is a concrete class, not an interface, so only that class and its
            // subclasses match.
            s_dictItfType2Writer.Add(typeof(ParameterAddressInfo), new ParameterAddressInfoWriter());   
        }
        /// <summary>
        /// creates a writer object for an IAddressInfo with information about writing on Runtime
        /// Dictionary is sorted so the first matching item will be taken as result
        /// </summary>
        /// <param name="addrInfo">torte object to write</param>
        /// <returns>writer object or null, if unsupported</returns>
        public static IAddressInfoWriter GetAddressInfoWriter(IAddressInfo addrInfo)
        {
            if (addrInfo == null)
                return null;
            IAddressInfoWriter w;
            Type type = addrInfo.GetType();
            // The cache also stores null for unsupported types, so a type is only searched once.
            if (s_dictType2Writer.TryGetValue(type, out w))
                return w; //cache hit
            // Relies on LDictionary enumerating in insertion order; a hash-ordered dictionary
            // would make the chosen writer depend on ordering.
            foreach (KeyValuePair<Type, IAddressInfoWriter> kvp in s_dictItfType2Writer)
            {
                if (kvp.Key.IsAssignableFrom(type))
                {
                    s_dictType2Writer.Add(type, kvp.Value);
                    return kvp.Value;
                }
            }
            // Caching null makes repeated lookups of unsupported types return null without
            // searching again.
            s_dictType2Writer.Add(type, null);
            return null;
        }

        static LDictionary<Type, IAddressInfoWriter> s_dictItfType2Writer = new LDictionary<Type, IAddressInfoWriter>();
        static LDictionary<Type, IAddressInfoWriter> s_dictType2Writer = new LDictionary<Type, IAddressInfoWriter>();
    }
    /// <summary>
    /// Shared defaults for address info writers: plain sizes, no forcing, no complex monitoring,
    /// and recursion into nested address infos.
    /// </summary>
    abstract class AddressInfoWriterBase
    {
        #region + IAddressInfoWriter Members

        /// <summary>
        /// query for the size of rawDataToWrite that is necessary to write this address info to the device
        /// Return value is in bits iff the address info is a bit access.
        /// </summary>
        /// <returns>size</returns>
        public virtual int GetNecessaryWriteSize(bool bByteSupport, IAddressInfo adrinfo)
        {
            // Bit accesses override this, so the base size is in bytes.
            return adrinfo.Size;
            //bit addr info is handled by it's own writer
        }
        public virtual bool IsSupported(IAddressInfo addrInfo, bool bComplexMonitoringSupported)
        {
            // A writer that needs complex monitoring is rejected up front on runtimes without it,
            // before nested infos are checked.
            if (!bComplexMonitoringSupported && this.RequiresComplexMonitoringSupport)
                return false;
            IAddressInfo[] arrRefIAI = GetReferencedAddressInfos(addrInfo);
            if (arrRefIAI == null)
                return true;
            // Every nested address info needs a writer that supports it too; one unsupported part
            // rejects the whole expression.
            foreach (IAddressInfo aiRef in arrRefIAI)
            {
                IAddressInfoWriter aiWriter = AddressInfoWriterCollection.GetAddressInfoWriter(aiRef);
                if (aiWriter == null)
                    return false;
                else
                    if (!aiWriter.IsSupported(aiRef, bComplexMonitoringSupported))
                        return false;
            }
            return true;
        }

        /// <summary>
        /// query whether this address requires complex monitoring support on runtime
        /// </summary>
        /// <returns></returns>
        public virtual bool RequiresComplexMonitoringSupport
        {
            get { return false; }
        }
        /// <summary>
        /// query whether this address supports Force/PeekWrite access on runtime
        /// </summary>
        /// <returns></returns>
        public virtual bool CanForce
       {
            get { return false; }
        }

        #endregion
        protected bool AddAddressInfo(IComplexNodeWriter tagList,bool bByteSupport, IAddressInfo addrInfo, int nVarId, out string stErrorMsg)
        {
            // Callers without a runtime version pass the lowest version, so version-gated
            // encodings such as reference property calls are refused.
            return this.AddAddressInfo(tagList, OnlineDevice.RTS_VERSION_0000, bByteSupport, addrInfo, nVarId, out stErrorMsg);
        }
        protected bool AddAddressInfo(IComplexNodeWriter tagList, Version RuntimeVersion, bool bByteSupport, IAddressInfo addrInfo, int nVarId, out string stErrorMsg)
        {
            IAddressInfoWriter aiWriter = AddressInfoWriterCollection.GetAddressInfoWriter(addrInfo);
            if (aiWriter != null)
            {
                //new method - supports VarArgTraces
                if (aiWriter is IAddressInfoWriter2)
                {
                    return ((IAddressInfoWriter2)aiWriter).WriteAddressInfo(tagList, RuntimeVersion, bByteSupport, addrInfo,
                        nVarId, null, null, out stErrorMsg);
                }
                return aiWriter.WriteAddressInfo(tagList, bByteSupport, addrInfo,
                    nVarId, null, null, out stErrorMsg);
            }
            else
            {
                // The message explains why no writer was found; callers receive false either way.
                if (addrInfo != null)
                    stErrorMsg = "Unknown type of addressInfo '" + addrInfo.GetType().FullName;
                else
                    stErrorMsg = "AddressInfo is null";
                return false;
            }
        }
        /// <summary>
        /// In case of "dynamic decomposition" the address information already contains its total size. See TestMon/DemoApp for more details.
        /// </summary>
        /// <param name="addrInfoOuter"></param>
        /// <returns></returns>
        protected virtual IAddressInfo[] GetReferencedAddressInfos(IAddressInfo addrInfoOuter)
        {
            return null; //we don't return all address infos of the reference list, because they are dynamically decomposed

        }
    }
}
