// Stand-in for the platform's visualization size mode (the visual object plug-in's
// IVisualProperty2.VisuSizeMode), with the value its callers read.
namespace PELTELOR.ElreVia.Core
{
    public enum VisualVisuSizeMode
    {
        CustomSize = 1
    }
}
