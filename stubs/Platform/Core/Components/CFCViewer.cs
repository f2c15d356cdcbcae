// Stand-in for the platform (declared from what its callers use).
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.CFCEditor;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Core.Components
{
    public class CFCViewer : Control
    {
        public CFCViewer(bool arg0)
        {
        }
        public Point ScrollPosition { get; set; }

        public int ProjectHandle { get; set; }

        public Guid ObjectGuid { get; set; }

        public string Name { get; set; }

        public int SelectedElement { get; set; }

        public object Editor { get; set; }

        public event EventHandler<SelectedPageChangedEventArgs> SelectedPageIdChanged;

        public event EventHandler<MouseEventArgs> Wheeled;

        public event EventHandler<ScrollEventArgs> VertScroll;

        public IAdapter Adapter { get; set; }

        public bool ContainsFocus { get; set; }

        public event EventHandler Enter;

        public void DrawShadowElements()
        {
            throw new NotImplementedException();
        }

        public void UpdateContent(bool arg0)
        {
            throw new NotImplementedException();
        }

        public void RemoveShadowItem(ICFCItem item)
        {
            throw new NotImplementedException();
        }

        public void SetImplementationObject(ICFCImplementationObject implObj)
        {
            throw new NotImplementedException();
        }

        public void SetDiff(object cfcDiff)
        {
            throw new NotImplementedException();
        }

        public void Initialize(CFCCompareWrapper arg0)
        {
            throw new NotImplementedException();
        }

        public void SetBuddyViewer(CFCViewer leftCFCViewer)
        {
            throw new NotImplementedException();
        }
    }
}
