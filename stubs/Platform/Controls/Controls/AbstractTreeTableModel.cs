// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public class AbstractTreeTableModel
    {
        public virtual void RaiseChanged(PELTELOR.ElreVia.Controls.Controls.TreeTableModelEventArgs e) { }

        public PELTELOR.ElreVia.Controls.Controls.IUnderlyingModel UnderlyingModel { get; set; }

        public PELTELOR.ElreVia.Controls.Controls.ITreeTableNode Sentinel { get; set; }

        public PELTELOR.ElreVia.LanguageModelUtilities.IAPEnvironment APEnvironment { get; set; }

        public PELTELOR.ElreVia.Controls.Controls.IIconTextBoxTreeTableViewEditor IconTextBoxTreeTableViewEditor { get; set; }

        public PELTELOR.ElreVia.Controls.Controls.IObjectNodeEditor ObjectNodeEditor { get; set; }

        public PELTELOR.ElreVia.Controls.Controls.IPlaceholderNode2Renderer PlaceholderNode2Renderer { get; set; }

        public PELTELOR.ElreVia.Controls.Controls.IConfigNodeEditor ConfigNodeEditor { get; set; }

        public PELTELOR.ElreVia.Controls.Controls.IRes Res { get; set; }

        public PELTELOR.ElreVia.Controls.Controls.ILocalTargetSettings LocalTargetSettings { get; set; }

        public PELTELOR.ElreVia.Controls.Controls.IEnumGatewayFlags EnumGatewayFlags { get; set; }

        public PELTELOR.ElreVia.Controls.Controls.IGenericCellTreeTableViewEditor GenericCellTreeTableViewEditor { get; set; }

        public PELTELOR.ElreVia.Controls.Controls.IGlobalOptionsHelper GlobalOptionsHelper { get; set; }

        public object ProjectAttributes { get; set; }

        public PELTELOR.ElreVia.Controls.Controls.IRightsTreeTableViewEditor RightsTreeTableViewEditor { get; set; }

        public PELTELOR.ElreVia.Controls.Controls.IRightsTreeTableViewRenderer RightsTreeTableViewRenderer { get; set; }

        public void RaiseInserted(PELTELOR.ElreVia.Controls.Controls.TreeTableModelEventArgs e)
        {
            throw new System.NotImplementedException();
        }

        public void RaiseRemoved(PELTELOR.ElreVia.Controls.Controls.TreeTableModelEventArgs arg0)
        {
            throw new System.NotImplementedException();
        }

        public void Sort(object root, bool arg1, System.Collections.IComparer sINGLETON)
        {
            throw new System.NotImplementedException();
        }

        public void RaiseStructureChanged(PELTELOR.ElreVia.Controls.Controls.TreeTableModelEventArgs arg0)
        {
            throw new System.NotImplementedException();
        }

        public PELTELOR.ElreVia.Core.LanguageModel.TreeTableViewColumn GetColumn(int nColumn)
        {
            throw new System.NotImplementedException();
        }
        public int ColumnCount { get; set; }

        public event System.EventHandler<PELTELOR.ElreVia.Controls.Controls.TreeTableModelEventArgs> Changed;

        public PELTELOR.ElreVia.Controls.Controls.ITreeTableViewEditor GetColumnEditor(int arg0)
        {
            throw new System.NotImplementedException();
        }
        public event PELTELOR.ElreVia.Core.TreeTableModelEventHandler Inserted;

        public static PELTELOR.ElreVia.Controls.Controls.IPromptUpdateModelColumns PromptUpdateModelColumns { get; set; }

        public void RaiseColumnsChanged()
        {
            throw new System.NotImplementedException();
        }
    }
}
