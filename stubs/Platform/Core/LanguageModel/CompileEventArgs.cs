// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class CompileEventArgs : System.EventArgs
    {
        public System.Guid ApplicationGuid { get; set; }
    }
}
