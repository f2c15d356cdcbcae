// Stand-in for the platform (declared from what its callers use).
using System.Drawing;

namespace PELTELOR.ElreVia.IECTextEditor
{
    public delegate void IntelliSenseItemsCallback(string stAccessPath, Icon[] icons, string[] texts, string[] descriptions, bool bIncludeKeywordsIfAppropriate);
}
