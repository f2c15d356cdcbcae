namespace PELTELOR.ElreVia.CFCEditor
{
    partial class GfxEdAdapter
    {
    }
}
