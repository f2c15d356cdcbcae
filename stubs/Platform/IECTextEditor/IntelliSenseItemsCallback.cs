// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.IECTextEditor
{
    public delegate void IntelliSenseItemsCallback(string stAccessPath, System.Drawing.Icon[] icons, string[] texts, string[] descriptions, bool bIncludeKeywordsIfAppropriate);
}
