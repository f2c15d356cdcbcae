/*
 * A diagram item with no members of its own: it gives DiagramItem a persistent type GUID and
 * storage version, and its proxy constructor only forwards to the base.
 */
using System.Xml.Serialization;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace EvreZo.Common.Plugin.DriveCustomization.Models
{
    [TypeGuid("{353F3C81-D14F-4478-96F1-DDBCA36C5C51}"), StorageVersion("3.5.1.0")]
    public class PictureDiagramItem : DiagramItem
    {

        #region Constructors
        public PictureDiagramItem()
        {
        }

        public PictureDiagramItem(IPictureDiagramItemProxy d)
            : base(d)
        {
           
        }

        #endregion

    }

}
