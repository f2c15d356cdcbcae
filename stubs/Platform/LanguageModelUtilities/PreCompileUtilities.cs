// Stand-in for the platform's precompile helpers of the language model utilities: the library
// information they hand out holds no libraries (the stand-in has no library manager's language
// model); contexts, constant evaluation and types need the compiler's language model, which the
// stand-in does not have.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public class PreCompileUtilities : IPreCompileUtilities4
    {
        class LibInformation : IGetLibInformation
        {
        }

        public IGetLibInformation CreateLibInfo()
        {
            return new LibInformation();
        }

        public IGetLibInformation CreateBufferLibInfo()
        {
            return new LibInformation();
        }

        public IEvaluationContext CreateContext(Guid applicationGuid, Guid objectGuid)
        {
            throw new NotImplementedException();
        }

        public IConstantEvaluator CreateConstantEvaluator(IEvaluationContext context)
        {
            throw new NotImplementedException();
        }

        public IEvaluationContext CreateContext2(int nProjPos, int arg1, Guid gdPos)
        {
            throw new NotImplementedException();
        }

        public IEvaluationContext CreateContext3(int nProjPos, int arg1, Guid gdPos, IGetLibInformation libInfo)
        {
            throw new NotImplementedException();
        }

        public InitialValueResult DetermineInitialValue(IEvaluationContext arg0, string stAccessPath, out IExpression ei, out IEvaluationContext ctxEval)
        {
            throw new NotImplementedException();
        }

        public bool GetItemPathFromProjectRec(Stack<ILibManItem> itemPath, IProject proToLookIn, Guid gdApp, IProject proToLookFor, IGetLibInformation libInfo)
        {
            throw new NotImplementedException();
        }

        public IEvaluationContext GetContextFromSignature(int handle, ISignature2 signature, IGetLibInformation libInfo)
        {
            throw new NotImplementedException();
        }

        public ISignature2 FindTypeSignature2(IEvaluationContext arg0, string stTypeName)
        {
            throw new NotImplementedException();
        }

        public ICompiledType2 GetCompiledType(string stType)
        {
            throw new NotImplementedException();
        }

        public Guid GetDeclaringSignature(IEvaluationContext context, string stVariableName)
        {
            throw new NotImplementedException();
        }

        public bool IsPrimitiveType(ICompiledType ct)
        {
            throw new NotImplementedException();
        }
    }
}
