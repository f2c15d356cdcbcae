// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public interface IGlobalOptionsHelper
    {
        string SUB_KEY { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IConverterToIEC GetCurrentConverterToIEC();
    }
}
