using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;



using _3S.ElreVia;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.UndoManagement;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.VisualEditor;

using _3S.ElreVia.VisualObject;
using _3S.ElreVia.VisualElem;
using _3S.ElreVia.PropertyView;
using _3S.ElreVia.ProjectCompare;

namespace _3S.ElreVia.VisualEditor {
  #region SettingDiffNode
  /// <summary>
  /// Labels one setting in the diff tree; the label is the setting string and has no icon, and the
  /// compared content always sits in exactly one child.
  /// </summary>
  internal sealed class SettingDiffNode : IconStringDiffNode {
    internal SettingDiffNode(IDiffGenericContentProviderBase provider, IDiffGenericModificationsTable modificationsTable, string setting, IDiffGenericNode node) : base(provider, setting, null) {
      AddChild(node);
    }
    /// <summary>
    /// Wraps a plain value in a ValueDiffNode, so accepting the difference goes through the given
    /// assignment delegate.
    /// </summary>
    internal SettingDiffNode(IDiffGenericContentProviderBase provider, IDiffGenericModificationsTable modificationsTable, string setting,  object value, AssignmentDelegate assignDelegate) : base(provider, setting, null) { 
      AddChild(new ValueDiffNode(provider, modificationsTable, value, assignDelegate));
    }
  }
  #endregion
}
