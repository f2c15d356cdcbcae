// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Options
{
    public delegate void OptionEventHandler(object sender, OptionEventArgs e);
}
