// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public interface IGlobalOptionsHelper
    {
        string SUB_KEY { get; }

        IConverterToIEC GetCurrentConverterToIEC();
    }
}
