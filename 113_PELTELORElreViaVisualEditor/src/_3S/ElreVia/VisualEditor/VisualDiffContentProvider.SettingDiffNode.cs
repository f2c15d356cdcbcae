/*
 * Groups one diff entry under a setting name, either by wrapping an existing node or by creating a
 * ValueDiffNode for a plain value and its assignment delegate. The modifications table is used
 * only by the second constructor, which passes it on.
 */
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;



using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.UndoManagement;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualEditor;

using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.VisualEditor {
  #region SettingDiffNode
  internal sealed class SettingDiffNode : IconStringDiffNode {
    /// <summary>
    /// The setting string becomes the label with no icon, and the given node is the only child.
    /// </summary>
    internal SettingDiffNode(IDiffGenericContentProviderBase provider, IDiffGenericModificationsTable modificationsTable, string setting, IDiffGenericNode node) : base(provider, setting, null) {
      AddChild(node);
    }
    internal SettingDiffNode(IDiffGenericContentProviderBase provider, IDiffGenericModificationsTable modificationsTable, string setting,  object value, AssignmentDelegate assignDelegate) : base(provider, setting, null) { 
      AddChild(new ValueDiffNode(provider, modificationsTable, value, assignDelegate));
    }
  }
  #endregion
}
