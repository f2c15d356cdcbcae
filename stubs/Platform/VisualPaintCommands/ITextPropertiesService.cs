// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualPaintCommands
{
    public interface ITextPropertiesService
    {
        System.Drawing.FontStyle DetermineFontStyle(uint num2);

        System.Drawing.StringFormat DetermineStringFormat(uint num);
    }
}
