/*
 * Exposes a fixed set of icon resources as bitmaps for the editor's controls. Each field converts
 * its resource once, when the class is first used, and every caller then shares that one instance.
 */
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    internal static class Icons
    {
        /// <summary>
        /// Callers share these bitmaps, so disposing or altering one changes it for every other
        /// user of the same field.
        /// </summary>
        internal static readonly Bitmap DELETE = Properties.Resources.DelItemSmall.ToBitmap();
        internal static readonly Bitmap EXPORTXML = Properties.Resources.ExportXml.ToBitmap();
        internal static readonly Bitmap IMPORTXML = Properties.Resources.ImportXml.ToBitmap();
        internal static readonly Bitmap WARNING = Properties.Resources.Warning.ToBitmap();
        internal static readonly Bitmap ERROR = Properties.Resources.Error.ToBitmap();
        internal static readonly Bitmap INFORMATION = Properties.Resources.Info.ToBitmap();
        internal static readonly Bitmap DEBUG = Properties.Resources.Debug.ToBitmap();
        internal static readonly Bitmap REFRESH = Properties.Resources.RefreshSmall.ToBitmap();
        internal static readonly Bitmap EXECPTION = Properties.Resources.Exception.ToBitmap();
        internal static readonly Bitmap FOLDER = Properties.Resources.FolderSmall.ToBitmap();
    }
}
