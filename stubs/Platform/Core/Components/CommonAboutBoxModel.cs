// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public class CommonAboutBoxModel
    {
        public CommonAboutBoxModel()
        {
        }
        public string ApplicationDetails { get; set; }

        public object ApplicationName { get; set; }

        public PELTELOR.ElreVia.Core.LanguageModel.IComponents Components { get; set; }
    }
}
