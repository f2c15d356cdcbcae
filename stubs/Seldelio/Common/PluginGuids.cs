// Stand-in for Seldelio.Common.PluginGuids (the drive maker's library): the type guids of the drive
// maker's plug-ins that are not in this repository (the stand-in's own values).
using System;

namespace Seldelio.Common
{
    public static class PluginGuids
    {
        /// <summary>The drive maker's AC30 common plug-in (IAC30Common).</summary>
        public static readonly Guid SeldelioAC30Common = new Guid("{9246c356-320a-4904-bb7c-82ea938b651a}");
    }
}
