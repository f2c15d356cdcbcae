// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Core
{
    public delegate void BeforeApplicationResetEventHandler(object sender, OnlineResetEventArgs e);
}
