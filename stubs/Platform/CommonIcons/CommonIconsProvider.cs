// Stand-in for the platform's common icons plug-in: its pictures are not here, so every common
// icon is a blank 16x16 icon.
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.CommonIcons
{
    [TypeGuid("{5B0E9C53-7E61-4C2B-9D2E-3F7A1C6B8E14}")]
    public class CommonIconsProvider : ICommonIconsProvider
    {
        public Icon GetIcon(string stName)
        {
            using (var bitmap = new Bitmap(16, 16))
                return Icon.FromHandle(bitmap.GetHicon());
        }
    }
}
