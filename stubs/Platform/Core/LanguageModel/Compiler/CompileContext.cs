// Stand-in for the platform's compiler: the compile context of an application of the stand-in
// language model, its global scope; the contexts known are kept by application, as the language
// model manager hands them out. It finds no signatures, code or addresses.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.LanguageModel.Compiler
{
    public class CompileContext : ICompileContext
    {
        static readonly Dictionary<Guid, CompileContext> s_contexts = new Dictionary<Guid, CompileContext>();

        public CompileContext(Guid applicationGuid, Scope scope)
        {
            ApplicationGuid = applicationGuid;
            Scope = scope;
        }

        /// <summary>Makes the context known as its application's.</summary>
        public static void Add(CompileContext context)
        {
            lock (s_contexts)
                s_contexts[context.ApplicationGuid] = context;
        }

        public static void Remove(Guid applicationGuid)
        {
            lock (s_contexts)
                s_contexts.Remove(applicationGuid);
        }

        /// <summary>The context of the application; null when none is known.</summary>
        public static CompileContext Find(Guid applicationGuid)
        {
            CompileContext context;
            lock (s_contexts)
                return s_contexts.TryGetValue(applicationGuid, out context) ? context : null;
        }

        public Guid ApplicationGuid { get; private set; }

        public Scope Scope { get; private set; }

        public IScope CreateGlobalIScope()
        {
            return Scope;
        }

        public IScope CreateIScope(int id)
        {
            return Scope;
        }

        public ISignature[] AllSignatures
        {
            get { return new ISignature[0]; }
        }

        public ICodegenerator Codegenerator
        {
            get { return null; }
        }

        public ISignature GetSignatureById(int baseSignatureId)
        {
            return null;
        }

        public IBreakpoint GetBreakpointByCodePosition(ushort area, uint uiOffsetBP, ref ICompiledPOU compiledPOU)
        {
            return null;
        }

        public ICompiledPOU GetCompiledPOUById(object id)
        {
            return null;
        }

        public ICompiledPOU GetTaskSuccessor(ICompiledPOU currentPOU, ISignature sign)
        {
            return null;
        }

        public ICompiledPOU GetPOUByCodePosition(object area, uint arg1)
        {
            return null;
        }

        public ISignature GetSignature(string objectGuid)
        {
            return null;
        }

        public ISignature GetSignature(Guid objectGuid)
        {
            return null;
        }

        public ISignature[] GetSubSignatures(object objectGuid)
        {
            return new ISignature[0];
        }

        public string[] InstancePaths(object sign, out IVariable[] varStackPath, out ISignature[] declaringSignaturesPath)
        {
            varStackPath = new IVariable[0];
            declaringSignaturesPath = new ISignature[0];
            return new string[0];
        }

        public IDataLocation LocateAddress(ref bool isExternBit, object directAddress)
        {
            return null;
        }

        public string[] SubElements(string stSignatureName, string stElem, out bool bRetain)
        {
            bRetain = false;
            return new string[0];
        }
    }
}
