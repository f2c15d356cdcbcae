// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class LoadingRawDataException : System.Exception
    {
        public LoadingRawDataException() { }

        public LoadingRawDataException(string message) : base(message) { }

        public LoadingRawDataException(string message, System.Exception innerException) : base(message, innerException) { }
        public PELTELOR.ElreVia.Core.Online.VarRefState VarState { get; set; }
    }
}
