/*
 * Holds the EDS file that the connector stores under the chassis key. The file is built once, in
 * the constructor, and exposed read-only through EDSFile.
 */
using System.IO;

using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCIP.LocalAdapter {
    public class Chassis {
        #region member variables
        private CIPEDSFile _edsFile;
        #endregion member variables
        #region constructor
        public Chassis(IConnector connector) {
            this._edsFile = new CIPEDSFile(connector, "Common.File.EDS.Adapter.Chassis");
        }
        #endregion constructor
        #region properties
        public CIPEDSFile EDSFile {
            get { return this._edsFile; }
        }
        #endregion properties
    }
}
