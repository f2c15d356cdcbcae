// Stand-in for the platform (declared from what its callers use): the code converter with the
// interface of the visual elements that converted code is built against.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core
{
    public interface IConversionService3 : IConversionService2
    {
        /// <summary>The element interface of the converter (generated when asked to), null when it has none.</summary>
        IVisualElementInterface CreateElementInterface(bool bGenerate);

        /// <summary>The public element interface of the element base library (compared with the previous one when given).</summary>
        string CreateVisualElementInterface(string stVisuElemBaseLibrary, string stPrevVisuElemBaseLibrary, ConversionConfiguration config, ConversionConfiguration config2,
            ref List<string> declarations, ref List<string> implementations, bool bOnlyComment);
    }
}
