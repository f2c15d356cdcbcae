// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public delegate void SignatureChangedEventHandler(object sender, SignatureChangedEventArgs e);
}
