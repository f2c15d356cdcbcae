using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.TrendRecordingObjects;

namespace PELTELOR.ElreVia.VisualElem.Trace.Appearance
{
    /// <summary>
    /// Updater of a trend's trace manager variables' axis reference.
    /// </summary>
    internal sealed class TrendTraceMgrVariableAxisReferenceUpdater : ITraceMgrVariableAxisReferenceUpdater
    {


        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="traceMgrPacket">
        /// The corresponding trace manager packet to update.
        /// </param>
        /// <param name="iProjectHandle">
        /// Handle of the project containing the visualization containing the trace manager control containing the packet to update.
        /// </param>
        /// <param name="gdVisualization"> 
        /// Guid of the visualization containing the trace manager control containing the packet to update.
        /// </param>
        internal TrendTraceMgrVariableAxisReferenceUpdater(ITraceMgrPacket traceMgrPacket, int iProjectHandle, Guid gdVisualization)
        {
            string stTraceRecordingName = traceMgrPacket.PacketName;
            // The trend recording is searched below the application that owns the visualization;
            // without an owning application the updater stays empty and BeginUpdate returns null.
            IMetaObjectStub moAppStub = APEnvironment.ObjectMgrUtilities.FindOwningObject(iProjectHandle, gdVisualization, typeof(ApplicationObject.IApplicationObject));
            if (null != moAppStub)
            {
                List<IMetaObjectStub> mostTrendRecordingMgrStub = APEnvironment.ObjectMgrUtilities.GetAllMetaObjectStubs(iProjectHandle, typeof(ITrendRecordingManagerObject), moAppStub.ObjectGuid);
                // Only exactly one trend recording manager is accepted; with none or several the
                // recording cannot be resolved unambiguously, so nothing is remembered.
                if (1 == mostTrendRecordingMgrStub.Count)
                {
                    List<IMetaObjectStub> mostTrendRecordingStub = APEnvironment.ObjectMgrUtilities.GetAllMetaObjectStubs(iProjectHandle, typeof(ITrendRecordingObject2), mostTrendRecordingMgrStub[0].ObjectGuid);
                    foreach (IMetaObjectStub moTrendRecordingStub in mostTrendRecordingStub)
                    {
                        // The recording is matched by the packet name, with an exact,
                        // case-sensitive comparison, and the first match wins.
                        if (moTrendRecordingStub.Name.Equals(stTraceRecordingName))
                        {
                            // Handle and guid are stored only on a match, so the defaults of -1
                            // and Guid.Empty mark an updater that has nothing to update.
                            _iProjectHandle = iProjectHandle;
                            _gdTrendRecording = moTrendRecordingStub.ObjectGuid;
                            break;
                        }
                    }
                }
            }
        }


        #region ITraceMgrVariableAxisReferenceUpdater Members


        /// <summary>
        /// Begins updating the variables' Y axis references.
        /// </summary>
        /// <returns>
        /// The variables of the trace manager packet.
        /// </returns>
        public ITraceMgrVariable[] BeginUpdate()
        {
            ITraceMgrVariable[] result = null;

            Guid gdEmpty = Guid.Empty;
            // Both the recording guid and a non-negative project handle must have been found in
            // the constructor; otherwise no object is fetched for modification.
            if (!gdEmpty.Equals(_gdTrendRecording)
             && !(0 > _iProjectHandle))
            {
                try
                {
                    // Get trend recording meta object to be modified
                    _moTrendRecording = APEnvironment.ObjectMgr.GetObjectToModify(_iProjectHandle, _gdTrendRecording);
                    if (null != _moTrendRecording
                     && _moTrendRecording.Object is ITrendRecordingObject2)
                    {
                        ITrendRecordingObject2 trendRecording = (ITrendRecordingObject2)_moTrendRecording.Object;
                        if (null != trendRecording.Packet)
                        {
                            result = trendRecording.Packet.Variables;
                        }
                    }
                }
                catch
                {
                    // Nothing more to do
                }
            }

            return result;
        }


        /// <summary>
        /// Terminates updating the variables' Y axis references.
        /// </summary>
        /// <param name="bSomethingChanged"></param>
        public void Endpdate(bool bSomethingChanged)
        {
            // SetObject is called even when nothing changed, passing the flag along, so an object
            // taken in BeginUpdate is always released.
            if (null != _moTrendRecording)
            {
                APEnvironment.ObjectMgr.SetObject(_moTrendRecording, bSomethingChanged, null);
            }
        }


        #endregion


        #region Non-public members



        private IMetaObject _moTrendRecording;
        /// <summary>
        /// -1 and Guid.Empty mean that no trend recording was resolved.
        /// </summary>
        private int         _iProjectHandle                          = -1;
        private Guid        _gdTrendRecording                        = Guid.Empty;


        #endregion

    }
}
