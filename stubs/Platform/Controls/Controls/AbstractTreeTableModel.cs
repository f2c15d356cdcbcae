// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class AbstractTreeTableModel
    {
        public virtual void RaiseChanged(TreeTableModelEventArgs e) { }

        public IUnderlyingModel UnderlyingModel { get; set; }

        public ITreeTableNode Sentinel { get; set; }

        public IIconTextBoxTreeTableViewEditor IconTextBoxTreeTableViewEditor { get; set; }

        public IPlaceholderNode2Renderer PlaceholderNode2Renderer { get; set; }

        public IConfigNodeEditor ConfigNodeEditor { get; set; }

        public IRes Res { get; set; }

        public ILocalTargetSettings LocalTargetSettings { get; set; }

        public IEnumGatewayFlags EnumGatewayFlags { get; set; }

        public IGenericCellTreeTableViewEditor GenericCellTreeTableViewEditor { get; set; }

        public IGlobalOptionsHelper GlobalOptionsHelper { get; set; }

        public object ProjectAttributes { get; set; }

        public IRightsTreeTableViewEditor RightsTreeTableViewEditor { get; set; }

        public IRightsTreeTableViewRenderer RightsTreeTableViewRenderer { get; set; }

        public void RaiseInserted(TreeTableModelEventArgs e)
        {
            throw new NotImplementedException();
        }

        public void RaiseRemoved(TreeTableModelEventArgs arg0)
        {
            throw new NotImplementedException();
        }

        public void Sort(object root, bool arg1, IComparer sINGLETON)
        {
            throw new NotImplementedException();
        }

        public void RaiseStructureChanged(TreeTableModelEventArgs arg0)
        {
            throw new NotImplementedException();
        }

        public TreeTableViewColumn GetColumn(int nColumn)
        {
            throw new NotImplementedException();
        }
        public int ColumnCount { get; set; }

        public event EventHandler<TreeTableModelEventArgs> Changed;

        public virtual ITreeTableViewRenderer GetColumnRenderer(int nColumnIndex)
        {
            return UnderlyingModel.GetColumnRenderer(nColumnIndex) as ITreeTableViewRenderer;
        }

        public ITreeTableViewEditor GetColumnEditor(int arg0)
        {
            throw new NotImplementedException();
        }
        public event TreeTableModelEventHandler Inserted;

        public static IPromptUpdateModelColumns PromptUpdateModelColumns { get; set; }

        public void RaiseColumnsChanged()
        {
            throw new NotImplementedException();
        }
    }
}
