// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public class CFCViewer : System.Windows.Forms.Control
    {
        public CFCViewer(bool arg0)
        {
        }
        public System.Drawing.Point ScrollPosition { get; set; }

        public int ProjectHandle { get; set; }

        public System.Guid ObjectGuid { get; set; }

        public string Name { get; set; }

        public int SelectedElement { get; set; }

        public object Editor { get; set; }

        public event System.EventHandler<PELTELOR.ElreVia.CFCEditor.SelectedPageChangedEventArgs> SelectedPageIdChanged;

        public event System.EventHandler<System.Windows.Forms.MouseEventArgs> Wheeled;

        public event System.EventHandler<System.Windows.Forms.ScrollEventArgs> VertScroll;

        public PELTELOR.ElreVia.DeviceObject.IAdapter Adapter { get; set; }

        public bool ContainsFocus { get; set; }

        public event System.EventHandler Enter;

        public void DrawShadowElements()
        {
            throw new System.NotImplementedException();
        }

        public void UpdateContent(bool arg0)
        {
            throw new System.NotImplementedException();
        }

        public void RemoveShadowItem(PELTELOR.ElreVia.CFCObject.ICFCItem item)
        {
            throw new System.NotImplementedException();
        }

        public void SetImplementationObject(PELTELOR.ElreVia.CFCObject.ICFCImplementationObject implObj)
        {
            throw new System.NotImplementedException();
        }

        public void SetDiff(object cfcDiff)
        {
            throw new System.NotImplementedException();
        }

        public void Initialize(PELTELOR.ElreVia.Core.Components.CFCCompareWrapper arg0)
        {
            throw new System.NotImplementedException();
        }

        public void SetBuddyViewer(PELTELOR.ElreVia.Core.Components.CFCViewer leftCFCViewer)
        {
            throw new System.NotImplementedException();
        }
    }
}
