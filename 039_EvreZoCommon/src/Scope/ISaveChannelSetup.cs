/*
 * A named saved channel setup with a read-only Guid Id and a list of IScopeChannel2 channels.
 */
using PELTELOR.ElreVia.Core.Components;
using System;
using System.Collections.Generic;

namespace EvreZo.Common.Scope
{
    [ReleasedInterface]
    public interface ISaveChannelSetup
    {
        Guid Id { get; }
        string Name { get; set; }
        List<IScopeChannel2> ScopeChannelList { get; }
    }


}
