// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IPouFactory
    {
        IPou GetPou(ISignature arg0, IConverterContext converterContext);
    }
}
