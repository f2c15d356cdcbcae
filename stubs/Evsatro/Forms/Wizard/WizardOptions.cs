// Stand-in for the drive maker's Evsatro.Forms library: the options a project wizard collects.
// The parts here only hand them on.
namespace Evsatro.Forms.Wizard
{
    public class WizardOptions
    {
    }
}
