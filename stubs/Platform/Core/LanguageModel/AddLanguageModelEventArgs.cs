// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class AddLanguageModelEventArgs : System.EventArgs
    {
        public PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelList LanguageModelList { get; set; }

        public System.Guid ApplicationGuid { get; set; }
    }
}
