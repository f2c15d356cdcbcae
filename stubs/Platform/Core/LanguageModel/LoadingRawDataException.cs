// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class LoadingRawDataException : Exception
    {
        public LoadingRawDataException() { }

        public LoadingRawDataException(string message) : base(message) { }

        public LoadingRawDataException(string message, Exception innerException) : base(message, innerException) { }
        public LoadingRawDataException(string message, VarRefState varState) : base(message) { VarState = varState; }
        public VarRefState VarState { get; set; }
    }
}
