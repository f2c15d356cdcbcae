/*
 * Holds the EDS file stored under the adapter-module key and, on SaveData, copies that file's
 * connection list into the host parameter set. The connection count goes to parameter 1000. Each
 * connection gets a Connection struct at 1001 + index and its connection path as a byte array at
 * 2000 + index. All of these sit in a "Connections" section, with one subsection per connection
 * name. LoadData builds the EDS file only when the field is null.
 */
using System;
using System.Linq;
using System.IO;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditorCIP.Parameters;
using PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP;

namespace PELTELOR.ElreVia.DeviceEditorCIP.LocalAdapter {
    public class CommunicationModule {
        #region member variables
        private CIPEDSFile _edsFile;
        #endregion member variables

        #region constructor
        public CommunicationModule(IConnector connector) {
            this._edsFile = new CIPEDSFile(connector, "Common.File.EDS.Adapter.Module");
        }
        #endregion constructor

        #region methods

        #region public
        public void LoadData(IConnector connector) {
            if(this._edsFile == null) {
                this._edsFile = new CIPEDSFile(connector, "Common.File.EDS.Adapter.Module");
            }
        }
        public void SaveData(IConnector connector) {
            // Nothing is written unless an EDS file exists behind the module key.
            if(this._edsFile != null && this._edsFile.HasEDSFile) {
                CIPParameterSet paramSet = new CIPParameterSet(connector.HostParameterSet as IParameterSet2);
                if(paramSet != null) {
                    IParameterSection2 section = SectionHelper.GetOrCreateSection(connector.HostParameterSet as IParameterSet2, null, "Connections", string.Empty);
                    // Without the Connections section nothing is written, not even the count.
                    if(section == null) return;

                    NumberParameter<UInt16> numberOfConnectionParam = paramSet.ReadNumber<UInt16>(1000L);
                    // The count is written only when parameter 1000 already exists; it is never
                    // created here.
                    if(numberOfConnectionParam.Exists) {
                        numberOfConnectionParam.Parameter.Value = (this._edsFile.ConnectionManager.GetAllConnections.Count).ToString();
                    }

                    // i is the zero-based connection index and picks both parameter IDs, e.g. the
                    // third connection (i = 2) uses struct 1003 and array 2002.
                    UInt16 i = 0;
                    foreach(EthernetIPConnection connection in this._edsFile.ConnectionManager.GetAllConnections) {
                        IParameterSection2 section_i = SectionHelper.GetOrCreateSection(connector.HostParameterSet as IParameterSet2, section, connection.stConnectionName, string.Empty);
                        StructParameter connectionParam = paramSet.ReadStruct(1001 + i);
                        if(!connectionParam.Exists) {
                            // A missing struct is created in the connection's subsection; if
                            // creation fails the method returns, so this and all later connections
                            // stay unwritten.
                            connectionParam = paramSet.CreateStruct(1001 + i, "localTypes:Connection", "Connection Settings", section_i);
                            if(!connectionParam.Exists) return;
                        }
                        connectionParam.Write("ConnectionNumber", i);
                        connectionParam.Write("TriggerTransport", connection.uiEDSTriggerTransportMask);
                        connectionParam.Write("ConnectionParameters", connection.uiEDSConnectionParams);
                        connectionParam.Write("OTRPI", connection.uiOTRPI);
                        connectionParam.Write("OTSize", connection.uiOTSize);
                        connectionParam.Write("TORPI", connection.uiTORPI);
                        connectionParam.Write("TOSize", connection.uiTOSize);
                        // The target config size written is the sum of the two EDS config sizes.
                        connectionParam.Write("TargetConfigSize", connection.uiConfigSize1+connection.uiConfigSize2);
                        UInt32 connectionPathSize = 0;
                        // This call is made only to learn the path size in bytes through the out
                        // parameter; its returned array is discarded.
                        connection.ConnectionPath.GetIECArray(out connectionPathSize);
                        connectionParam.Write("ConnectionPathSize", connectionPathSize);

                        // connection path array
                        ArrayParameter<Byte> array_i = paramSet.ReadArray<Byte>(2000 + i);
                        bool create = false;
                        // An existing array whose element count differs from the path length is
                        // removed and created again, so the new array is sized to the current
                        // path.
                        if(array_i.Exists && array_i.ArrayElements.Length != connection.ConnectionPath.Length) {
                            connector.HostParameterSet.RemoveParameter(2000 + i);
                            create = true;
                        } else if(!array_i.Exists) {
                            create = true;
                        } else create = false;
                        if(create) {
                            array_i = paramSet.CreateArray<Byte>(2000 + i, "BYTE", (int)connectionPathSize, "Connection Path", section_i);
                            if(!array_i.Exists) return;
                        }
                        // The path is serialised a second time and its bytes become the array's
                        // value.
                        array_i.Parameter.Value = connection.ConnectionPath.GetIECArray(out connectionPathSize);

                        ++i;
                    }
                }
            }            
        }
        #endregion public

        #endregion methods

        #region properties

        public CIPEDSFile EDSFile {
            get { return this._edsFile; }
        }

        #endregion properties
    }
}
