// Stand-in for the platform (declared from what its callers use).
using System.Drawing;

namespace PELTELOR.ElreVia.VisualPaintCommands
{
    public interface ITextPropertiesService
    {
        FontStyle DetermineFontStyle(uint num2);

        StringFormat DetermineStringFormat(uint num);
    }
}
