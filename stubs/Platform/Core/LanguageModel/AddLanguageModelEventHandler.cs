// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public delegate void AddLanguageModelEventHandler(object sender, AddLanguageModelEventArgs e);
}
