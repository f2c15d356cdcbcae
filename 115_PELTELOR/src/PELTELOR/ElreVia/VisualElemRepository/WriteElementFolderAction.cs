// Part 115's own class, missing from the first commit: writes the folder of an element in a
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
                using (Bitmap bmp = icons[i].ToBitmap())
                    bmp.Save(Path.Combine(_stFolder, stBase + i + "." + FileSystemRepositorySourceProfileWrapper.IconExtension), ImageFormat.Bmp);
            }
        }
    }
}
