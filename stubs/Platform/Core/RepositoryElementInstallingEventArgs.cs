// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class RepositoryElementInstallingEventArgs : System.EventArgs
    {
        public RepositoryElementInstallingEventArgs(PELTELOR.ElreVia.VisualElemRepository.IRepositorySource repository, string stElementName, PELTELOR.ElreVia.Core.LanguageModel.ISignature signElement)
        {
        }
        public System.Exception CancelException { get; set; }
    }
}
