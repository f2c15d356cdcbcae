// Stand-in for the platform's device editor utilities (a sliver of which 022 and 025 carry in
// their own namespaces): the base of a device editor page, a user control that is its own page
// control, with the page's name, icon, selection identifier and position for the pages that
// override them.
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceEditor.Util
{
    public class EditorPageBase : UserControl, IEditorPage3
    {
        public virtual string PageName
        {
            get { return string.Empty; }
        }

        public virtual Icon Icon
        {
            get { return null; }
        }

        public virtual Control Control
        {
            get { return this; }
        }

        /// <summary>
        /// Where the page stands among the device editor's pages (0: among the predefined ones).
        /// </summary>
        public virtual byte EditorPageSelectionIdentifier
        {
            get { return 0; }
        }

        public virtual uint EditorPagePosition { get; set; }

        /// <summary>
        /// Shows the position in the page (a page without positions shows none).
        /// </summary>
        public virtual void Select(long nPosition, int nLength)
        {
        }

        /// <summary>
        /// Selects the position in the page when the page has it (none by default).
        /// </summary>
        public virtual bool TrySelection(long lPosition, short sOffset, int nLength)
        {
            return false;
        }
    }
}
