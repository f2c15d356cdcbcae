// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class FrameSelectionGloballyControl : System.Windows.Forms.Control
    {
        public FrameSelectionGloballyControl()
        {
        }
        public object AssignType { get; set; }

        public string AssignIndexValue { get; set; }

        public string AssignExpressionValue { get; set; }

        public string AssignDirectlyValue { get; set; }

        public System.Guid CallingObject { get; set; }

        public void Focus()
        {
            throw new System.NotImplementedException();
        }

        public void Scale(System.Drawing.SizeF factor)
        {
            throw new System.NotImplementedException();
        }

        public void InitializeIntellisense(int nProjectHandle, System.Guid gdOwningObj)
        {
            throw new System.NotImplementedException();
        }
    }
}
