/*
 * Root row of the mapping tree. Column 0 shows the project's file name without extension next to
 * an icon, and every other column is empty. It reports an empty DevPath, Guid.Empty and project
 * handle 0, so OpenEditor skips it.
 */
using System;
using System.IO;

using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;

using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Composer
{
public class TopLevelNode : TreeNode
{
    private int _nProjectHandle;

    public TopLevelNode(int nProjectHandle)
	{
        _nProjectHandle = nProjectHandle;
	}

    public override object GetValue(int nColumnIndex)
    {
       if (nColumnIndex == 0)
       {
           IProject project = SystemInstances.Engine.Projects.GetProjectByHandle(_nProjectHandle);
           // A project stored as Demo.project is shown as "Demo". A handle with no matching
           // project gives an empty label.
           string strName = (project != null) ? Path.GetFileNameWithoutExtension(project.Path) : string.Empty;

            System.Drawing.Icon icon = MiscHelpers.LoadIcon("TopLevelSmall.ico");
            return new IconLabelTreeTableViewCellData(Bitmap.FromHicon(icon.Handle), strName);
       }
       return string.Empty;
    }
    public override string DevPath { get { return string.Empty; } }
    public override Guid ObjectGuid { get { return Guid.Empty; } }
    public override int ProjectHandle { get { return 0; } }
}
}
