using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Printing;
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    /// <summary>
    /// Simple implementation of a print painter, which prints the permissions of the device rights management.
    /// </summary>
    internal class RightsManagementPrintPainter : IPrintPainter
    {
        /// <summary>
        /// Create a new instance of type <c>RightsManagementPrintPainter</c>.
        /// </summary>
        /// <param name="userMgmt">[in] The user management object to be evaluated.</param>
        /// <param name="rightsMgmt">[in] The rights management object to be evaluated.</param>
        internal RightsManagementPrintPainter(IDeviceUserManagement userMgmt, IDeviceRightsManagement rightsMgmt)
        {
            if (userMgmt == null)
            {
                throw new ArgumentNullException("userMgmt");
            }
            if (rightsMgmt == null)
            {
                throw new ArgumentNullException("rightsMgmt");
            }

            // The whole report is rendered into one buffer up front, so paging only replays lines
            // and later changes to the rights objects cannot split a report across two states.
            StringBuilder sb = new StringBuilder();

            // create a buffer (as string) containing the complete structure of objects to be printed
            BuildString(sb, DevicePermissions.View, Strings.PermissionView, rightsMgmt.TopLevelObjects, 0, userMgmt);
            BuildString(sb, DevicePermissions.Modify, Strings.PermissionModify, rightsMgmt.TopLevelObjects, 0, userMgmt);
            BuildString(sb, DevicePermissions.Execute, Strings.PermissionExecute, rightsMgmt.TopLevelObjects, 0, userMgmt);
            BuildString(sb, DevicePermissions.AddRemoveChildren, Strings.PermissionAddRemoveChildren, rightsMgmt.TopLevelObjects, 0, userMgmt);

            // A single reader is kept for all pages: each PrintPage call resumes where the
            // previous one stopped, so an instance prints its report only once.
            _reader = new StringReader(sb.ToString());
        }


        // build the complete structure as string, BEFORE printing it
        // do not use object properties (they may have been changed since building the structure)

        #region BuildString

        private static void BuildString(StringBuilder sb, DevicePermissions permission, string stPermission, IDeviceRightsObject[] objects, int nIndent, IDeviceUserManagement userMgmt)
        {
            Debug.Assert(sb != null);
            Debug.Assert(stPermission != null);

            // The leading "*" marks a permission heading; PrintPage strips it and draws the line
            // bold. Each indent level is five spaces.
            sb.Append("*");
            for (int i = 0; i < nIndent; i++)
            {
                sb.Append("     ");
            }
            sb.AppendLine(stPermission);
            BuildString(sb, permission, objects, nIndent + 1, userMgmt);
        }

        private static void BuildString(StringBuilder sb, DevicePermissions permission, IDeviceRightsObject[] objects, int nIndent, IDeviceUserManagement userMgmt)
        {
            Debug.Assert(sb != null);
            Debug.Assert(userMgmt != null);

            // grant and deny are shared across all objects and groups; they are only read after
            // GetPermissions returns true.
            DevicePermissions grant = default(DevicePermissions), deny = default(DevicePermissions);
            if (objects != null)
            {
                foreach (IDeviceRightsObject robj in objects)
                {
                    for (int i = 0; i < nIndent; i++)
                    {
                        sb.Append("     ");
                    }

                    // Object names carry no marker, so PrintPage draws them in plain black with
                    // their indentation intact.
                    sb.AppendLine(robj.Name);

                    foreach (IDeviceGroup group in userMgmt.GroupList)
                    {
                        string pr;
                        // If GetPermissions returns false, the group has no entry for this object
                        // and is reported as not defined.
                        if (robj.GetPermissions(group.Name, out grant, out deny))
                        {
                            // Grant is checked before deny, so a permission present in both masks
                            // prints as granted. All bits of the permission must be set to count
                            // as granted or denied.
                            if ((grant & permission) == permission)
                            {
                                pr = "+++"; // Granted
                            }
                            else if ((deny & permission) == permission)
                            {
                                pr = "---"; // Denied
                            }
                            else
                            {
                                pr = "xxx"; // Not defined
                            }
                        }
                        else
                        {
                            pr = "xxx"; // Not defined
                        }
                        // The three-character marker comes first on the line, ahead of the
                        // indentation, because PrintPage recognises it only at the start and cuts
                        // exactly three characters.
                        sb.Append(pr);

                        // Group lines are indented one level deeper than their object, e.g. at
                        // level 1 the object gets 5 spaces and its groups 10.
                        for (int i = 0; i < nIndent + 1; i++)
                        {
                            sb.Append("     ");
                        }
                        sb.AppendLine(String.Format(Strings.Group, group.Name));
                    }
                    // Children are printed directly after all group lines of their parent, one
                    // level deeper; a null child array ends the recursion.
                    BuildString(sb, permission, robj.ChildObjects, nIndent + 1, userMgmt);
                }
            }
        }

        #endregion

        #region IPrintPainter Members

        /// <summary>
        /// Callback method that is called by the print tool.
        /// </summary>
        /// <param name="g">[in] The graphics context that should be used to print the page.</param>
        /// <param name="pageRect">[in] The rectangle that defines the printable area of the page in document printer coordinates.</param>
        /// <param name="nConsumedHeight">[out] The height in device printer coordinates that was consumed by the printed page.</param>
        /// <returns>True if the print tool should call again to print the next page.</returns>
        /// <exception cref="System.Exception">Any exceptions are caught by the print tool.</exception>
        public bool PrintPage(Graphics g, Rectangle pageRect, out int nConsumedHeight)
        {
            using (Font font = new Font(FontFamily.GenericSansSerif, 8.25F))
            using (Font fontBold = new Font(font, FontStyle.Bold))
            {
                // calculate line height
                string temp = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789_";
                // One fixed line height, measured on sample text plus one pixel of spacing, is
                // used for every line, so lines never overlap even in bold.
                int nLineHeight = g.MeasureString(temp, font).ToSize().Height + 1;

                int y = pageRect.Top;

                while (_reader.Peek() >= 0)
                {
                    // A line is drawn only if it fits completely; otherwise the page ends and true
                    // asks for another page. The reader position is left before the unread line,
                    // so nothing is lost.
                    if (y + nLineHeight > pageRect.Bottom) // we have printed the complete page
                    {
                        nConsumedHeight = y - pageRect.Top;
                        return true;
                    }

                    string st = _reader.ReadLine();
                    Brush brush;
                    bool bold;
                    // the buffer line contains predefined markers to indicate the permission state of the respective object
                    if (st.StartsWith("+++")) // granted
                    {
                        st = st.Substring(3) + ": " + Strings.Granted;
                        brush = Brushes.Green;
                        bold = false;
                    }
                    else if (st.StartsWith("---")) // denied
                    {
                        st = st.Substring(3) + ": " + Strings.Denied;
                        brush = Brushes.Red;
                        bold = false;
                    }
                    else if (st.StartsWith("xxx")) // not defined
                    {
                        st = st.Substring(3) + ": " + Strings.NotDefined;
                        brush = Brushes.Gray;
                        bold = false;
                    }
                    else if (st.StartsWith("*"))
                    {
                        st = st.Substring(1);
                        brush = Brushes.Black;
                        bold = true;
                    }
                    else // default
                    {
                        brush = Brushes.Black;
                        bold = false;
                    }

                    g.DrawString(st, bold ? fontBold : font, brush, pageRect.Left, y);

                    y += nLineHeight;
                }

                // False signals the buffer is exhausted and this was the last page.
                nConsumedHeight = y - pageRect.Top;
                return false;
            }
        }

        #endregion
        StringReader _reader;
    }
}
