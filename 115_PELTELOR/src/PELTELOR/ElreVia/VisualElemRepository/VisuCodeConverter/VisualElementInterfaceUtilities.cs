// The public interface of the visual
// elements, as the code converter of the platform provides it.
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualElemRepository.VisuCodeConverter
{
    internal static class VisualElementInterfaceUtilities
    {
        internal static string CreateVisualElementInterface(string stVisuElemBaseLibrary, string stPrevVisuElemBaseLibrary, IConversionService3 converter,
            ConversionConfiguration config, ConversionConfiguration config2, ref List<string> declarations, ref List<string> implementations, bool bOnlyComment)
        {
            return converter.CreateVisualElementInterface(stVisuElemBaseLibrary, stPrevVisuElemBaseLibrary, config, config2, ref declarations, ref implementations, bOnlyComment);
        }

        /// <summary>The converter's element interface, null without a converter.</summary>
        internal static IVisualElementInterface CreateElementInterface(bool bGenerate)
        {
            IConversionService3 converter = APEnvironment.TryCreateConversionService() as IConversionService3;
            return converter != null ? converter.CreateElementInterface(bGenerate) : null;
        }

        /// <summary>Without both element base libraries the versions cannot be compared; a created
        /// interface that is not empty lists what the repository's interface lacks.</summary>
        internal static CheckPublicElementInterfaceResult CheckPublicElementInterface(string stVisuElemBaseLibrary, string stPrevVisuElemBaseLibrary, string stResult)
        {
            if (string.IsNullOrEmpty(stVisuElemBaseLibrary) || string.IsNullOrEmpty(stPrevVisuElemBaseLibrary))
                return CheckPublicElementInterfaceResult.IncompatibleVersionInfos;
            if (string.IsNullOrEmpty(stResult))
                return CheckPublicElementInterfaceResult.NoErrors;
            return CheckPublicElementInterfaceResult.RepositoryElementInterfaceIsNotUpToDate;
        }
    }
}
