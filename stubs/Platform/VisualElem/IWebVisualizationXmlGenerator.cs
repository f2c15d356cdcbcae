// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualElem
{
    public interface IWebVisualizationXmlGenerator
    {
        object OnlineApplication { get; }

        ICollection<IXmlSnippet> GetRPN(string stRPN);

        void AddError(string arg0);

        string GetJavaTypeForIECType(string stIECType, object onlineApplication);

        void AddWarning(object warning);
    }
}
