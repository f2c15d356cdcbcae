// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public interface IWebVisualizationXmlGenerator
    {
        object OnlineApplication { get; }

        System.Collections.Generic.ICollection<PELTELOR.ElreVia.Core.IXmlSnippet> GetRPN(string stRPN);

        void AddError(string arg0);

        string GetJavaTypeForIECType(string stIECType, object onlineApplication);

        void AddWarning(object arg0);
    }
}
