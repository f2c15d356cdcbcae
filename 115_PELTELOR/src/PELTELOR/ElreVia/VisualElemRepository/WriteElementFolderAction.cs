// Writes the folder of an element in a
// profile: its description (the element's identification as stored) and its icons as bitmaps;
// Undo brings back the folder as it was.
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    public class WriteElementFolderAction : FileUndoAction
    {
        private readonly string _stFolder;
        private readonly IVisualElementIdentification _element;

        public WriteElementFolderAction(string stProfileRootPath, IVisualElementIdentification element, UndoManager undoMan)
        {
            _stFolder = Path.Combine(stProfileRootPath, element.TypeName);
            _element = element;
        }

        public override object Redo()
        {
            Backup(_stFolder);
            Directory.CreateDirectory(_stFolder);
            VisualElementIdentification ident = _element as VisualElementIdentification;
            if (ident != null)
                LoadSaveHelper.SaveObject(ident.ForPersistency, Path.Combine(_stFolder, FileSystemRepositorySourceProfileWrapper.ElementDescriptionFileName));
            WriteIcons(_element.SmallIcons, FileSystemRepositorySourceProfileWrapper.SmallIconBase);
            WriteIcons(_element.LargeIcons, FileSystemRepositorySourceProfileWrapper.LargeIconBase);
            return _stFolder;
        }

        private void WriteIcons(Icon[] icons, string stBase)
        {
            if (icons == null)
                return;
            for (int i = 0; i < icons.Length; i++)
            {
                if (icons[i] == null)
                    continue;
                // A bitmap file keeps no transparency: the icon is drawn on white (its
                // transparent pixels read back black otherwise).
                using (Bitmap bmp = new Bitmap(icons[i].Width, icons[i].Height, PixelFormat.Format24bppRgb))
                {
                    using (Graphics g = Graphics.FromImage(bmp))
                    {
                        g.Clear(Color.White);
                        g.DrawIcon(icons[i], new Rectangle(0, 0, bmp.Width, bmp.Height));
                    }
                    bmp.Save(Path.Combine(_stFolder, stBase + i + "." + FileSystemRepositorySourceProfileWrapper.IconExtension), ImageFormat.Bmp);
                }
            }
        }
    }
}
