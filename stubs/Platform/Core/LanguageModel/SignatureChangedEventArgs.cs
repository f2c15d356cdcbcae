// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class SignatureChangedEventArgs : System.EventArgs
    {
        public System.Guid ApplicationGuid { get; set; }

        public PELTELOR.ElreVia.Core.LanguageModel.INewSignature NewSignature { get; set; }

        public PELTELOR.ElreVia.Refactoring.IOldSignature OldSignature { get; set; }
    }
}
