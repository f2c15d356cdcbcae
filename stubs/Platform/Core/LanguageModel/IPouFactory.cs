// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IPouFactory
    {
        PELTELOR.ElreVia.Core.LanguageModel.IPou GetPou(PELTELOR.ElreVia.Core.LanguageModel.ISignature arg0, PELTELOR.ElreVia.Core.LanguageModel.IConverterContext converterContext);
    }
}
