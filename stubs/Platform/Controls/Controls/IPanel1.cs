// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Controls.Controls
{
    public interface IPanel1
    {
        IControls Controls { get; }

        void ResumeLayout(bool arg0);

        void SuspendLayout();
    }
}
