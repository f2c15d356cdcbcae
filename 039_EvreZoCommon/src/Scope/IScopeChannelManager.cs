/*
 * Declares channel-list operations: assigning a parameter tag to one channel, updating the list
 * from the drive for a new channel count, and applying a new setup over the current one.
 */
using PELTELOR.ElreVia.Core.Components;
using System.Collections.Generic;

namespace EvreZo.Common.Scope
{
    [ReleasedInterface]
    public interface IScopeChannelManager
    {
        IScopeChannel SetChannel(IEnumerable<IScopeChannel> scopeChannels, uint channelNo, long parameterTag);
        void SetScopeChannelsToADDRESS_OSC();
        List<IScopeChannel> UpdateScopeChannelsFromDrive(List<IScopeChannel> scopeChannels, uint newChannelCount);
        void UpdateChannelSetup(IEnumerable<IScopeChannel> currentScopeChannels, IEnumerable<IScopeChannel> newScopeChannels);
    }
}
