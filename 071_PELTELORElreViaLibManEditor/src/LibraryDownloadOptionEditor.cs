/*
 * Registers the library download settings as a page among the system options. It supplies the
 * page's localized name, description and icons, builds a LibraryDownloadOptionControl for display,
 * and passes saving back to that same control. The page is offered only while library download is
 * supported.
 */
using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor
{
    [TypeGuid("{7B86A377-FDF1-4DF2-B534-41A2888BEA13}")]
    public class LibraryDownloadOptionEditor : IOptionEditor2
    {
        #region IOptionEditor2 Members

        public OptionRoot OptionRoot
        {
            get { return OptionRoot.SystemOptions; }
        }

        public string Name
        {
            get { return Strings.LibraryDownloadOptionEditor_Name; }
        }

        public string Description
        {
            get { return Strings.LibraryDownloadOptionEditor_Description; }
        }

        public System.Drawing.Icon SmallIcon
        {
            // Icons are fetched from embedded resources by type and resource name on every read;
            // nothing is cached here.
            get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.LibManEditor.Resources.LibManEditorSmall.ico"); }
        }

        public System.Drawing.Icon LargeIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.LibManEditor.Resources.LibManEditorLarge.ico"); }
        }

        public System.Windows.Forms.Control CreateControl()
        {
            return new LibraryDownloadOptionControl();
        }

        /// <summary>
        /// The control passed in must be the one made by CreateControl, since it is cast without a
        /// check. Its Save result, message and failed control are returned unchanged.
        /// </summary>
        public bool Save(System.Windows.Forms.Control control, ref string stMessage, ref Control failedControl)
        {
            return ((LibraryDownloadOptionControl)control).Save(ref stMessage, ref failedControl);
        }

        public bool IsVisible()
        {
            return !OptionsHelper.LibraryDownloadNotSupported;
        }
        #endregion
    
    }    
}
