/*
 * Declares persistence for scope channel setups and captured data. Setups can be listed, selected,
 * saved from channels under a name, read and deleted, and data is saved together with its
 * channels.
 */
using PELTELOR.ElreVia.Core.Components;
using System.Collections.Generic;

namespace EvreZo.Common.Scope
{
    [ReleasedInterface]
    public interface ISaveScopeDataManager
    {
        IEnumerable<ISaveChannelSetup> SavedChannelSetups { get; }
        ISaveChannelSetup SelectedSavedChannelSetup { get; set; }
        void ReadChannelSetupFromFile();
        void SaveChannelSetupToFile(IEnumerable<IScopeChannel> channels, string channelCollectionName);
        void DeleteSelectedChannelSetup();
        void SaveScopeData(IEnumerable<IEnumerable<IChartDataObject>> scopeDataAllChannels, IEnumerable<IScopeChannel> scopeChannels);
        /// <summary>
        /// Returns the stored channels and hands back the data and the file name through out
        /// parameters, which the implementation must assign before returning.
        /// </summary>
        IEnumerable<IScopeChannel2> ReadScopeDataFromFile(out IEnumerable<IEnumerable<IChartDataObject>> scopeDataAllChannels, out string scopeDataFileName); 
    }

    [ReleasedInterface]
    public interface ISaveScopeDataManager1 : ISaveScopeDataManager
    {
        void SaveScopeData(IEnumerable<System.Collections.IList> xValues, IEnumerable<System.Collections.IList> yValues, IEnumerable<IScopeChannel> scopeChannels);
    }
}
