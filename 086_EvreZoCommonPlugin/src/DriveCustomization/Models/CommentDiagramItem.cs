/*
 * Diagram item that carries a free-text comment, which is stored through the Comment property and
 * announced with a change notification. The proxy constructor lets the base copy its state, then
 * copies the proxy's comment through that property. Writing the public comment field directly
 * skips the notification.
 */
using EvreZo.Common.SoftParameters;
using System.Xml.Serialization;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Storage;
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common.Plugin.DriveCustomization.Models
{
    [TypeGuid("{0D52E5AA-E458-4275-A55E-143016178C88}")]
    [StorageVersion("3.5.1.0")]
    public class CommentDiagramItem : DiagramItem, ICommentDiagramItem
    {
        public string comment;

        [DefaultSerialization("Comment")]
        [StorageVersion("3.5.1.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public string Comment
        {
            get
            {
                return comment;
            }
            set
            {
                comment = value;
                OnPropertyChanged("Comment");
            }
        }

        public CommentDiagramItem()
        {
        }

        public CommentDiagramItem(ICommentDiagramItemProxy d)
            : base(d)
        {
            this.Comment = d.Comment;
        }

    }
}
