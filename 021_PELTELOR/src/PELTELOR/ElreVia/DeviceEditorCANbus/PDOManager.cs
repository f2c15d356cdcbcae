/*
 * Exposes the stored PDO records of a CANopen slave through the IPDO interfaces and lets callers
 * create, load and save them. PDO2, PDOCOBID and PDOMapping2 are thin wrappers around the
 * underlying PDO and PDOMapping objects, so a setter on a wrapper writes straight into the record
 * it wraps. PDOManager accepts only a CANopen slave meta object. It builds an EDSFileHelper for
 * that slave and hands it to a PDOHelper for each create, load or save. SavePDOs unwraps the IPDO
 * list back into PDO records before it writes them to the remote-device connector.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditorCANbus;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    internal class PDO2 : IPDO
    {
        #region Fields (3) 

        private PDO _pdo;
        private PDOCOBID _cobId;
        /// <summary>
        /// The wrapper list is built once, in the constructor, from pdo.pdomapping, and SavePDOs
        /// later copies it back into that list.
        /// </summary>
        private List<IPDOMapping> _lMappings;

        #endregion Fields 

        #region Constructors (1) 

        public PDO2(PDO pdo)
        {
            _pdo = pdo;
            _cobId = new PDOCOBID(pdo);
            _lMappings = _pdo.pdomapping.ConvertAll<PDOMapping2>(PDOMapping2.PDOMappingToPDOMapping2).ToList<IPDOMapping>();
        }

        #endregion Constructors 

        #region Properties (10) 

        public IPDOCOBID COBID
        {
            get { return _cobId; }
        }

        public uint CommunicationIndex
        {
            get { return _pdo.uiPDOIndex; }
        }

        public string Name
        {
            get { return _pdo.stName; }
        }

        public PDOType eType
        {
            get { return _pdo.Type; }
        }

        public uint EventTime
        {
            get { return _pdo.pdodata.uiEventTimer; }
            set { _pdo.pdodata.uiEventTimer = value; }
        }

        public uint InhibitTime
        {
            get { return _pdo.pdodata.uiInhibitTime; }
            set { _pdo.pdodata.uiInhibitTime = value; }
        }

        public uint Length
        {
            // PDOLength counts bits, and this rounds up to whole bytes, so 12 bits gives (12 + 7)
            // / 8 = 2 and 16 bits gives 2.
            get { return (_pdo.PDOLength + 7) / 8; }
        }

        public IList<IPDOMapping> Mapping
        {
            get { return _lMappings; }
        }

        public bool ProcessByCANopenManager
        {
            get { return _pdo.bProcessByCANopenManager; }
            set { _pdo.bProcessByCANopenManager = value; }
        }

        public ushort TransmissionType
        {
            get { return _pdo.pdodata.usTransmissionType; }
            set { _pdo.pdodata.usTransmissionType = value; }
        }

        #endregion Properties 

        #region Methods (2) 

        // Public Methods (2) 

        public static PDO2 PDOToPDO2(PDO pdo)
        {
            return new PDO2(pdo);
        }

        public static PDO IPDOToPDO(IPDO pdo)
        {
            // The argument must be a PDO2: for any other IPDO, or for null, the as-cast gives null
            // and reading _pdo throws NullReferenceException.
            return (pdo as PDO2)._pdo;
        }

        #endregion Methods 
    }


    /// <summary>
    /// Shares its PDO with the owning PDO2, so a change to CANID, RTR or Enabled shows up on the
    /// PDO itself.
    /// </summary>
    internal class PDOCOBID : IPDOCOBID
    {
        #region Fields (1) 

        private PDO _pdo;

        #endregion Fields 

        #region Constructors (1) 

        public PDOCOBID(PDO pdo)
        {
            _pdo = pdo;
        }

        #endregion Constructors 

        #region Properties (4) 

        public uint CANID
        {
            get { return _pdo.COBID; }
            set { _pdo.COBID = value; }
        }

        public string COBIDFormula
        {
            get { return _pdo.stGenericCobID; }
            set { _pdo.stGenericCobID = value; }
        }

        public bool Enabled
        {
            get { return _pdo.Enabled; }
            set { _pdo.Enabled = value; }
        }

        public bool RTR
        {
            get { return _pdo.RTR; }
            set { _pdo.RTR = value; }
        }

        #endregion Properties 
    }

    /// <summary>
    /// Wraps one PDOMapping entry; BitLength, Index and SubIndex write through to it, and Name can
    /// only be read.
    /// </summary>
    internal class PDOMapping2 : IPDOMapping
    {
        #region Fields (1)

        private PDOMapping _mapping;

        #endregion Fields

        #region Constructors (1)

        public PDOMapping2(PDOMapping mapping)
        {
            _mapping = mapping;
        }

        #endregion Constructors

        #region Properties (4)

        public uint BitLength
        {
            get { return _mapping.uiLength; }
            set { _mapping.uiLength = value; }
        }

        public uint Index
        {
            get { return _mapping.uiIndex; }
            set { _mapping.uiIndex = value; }
        }

        public string Name
        {
            get { return _mapping.stName; }
        }

        public ushort SubIndex
        {
            get { return _mapping.usSubIndex; }
            set { _mapping.usSubIndex = value; }
        }

        #endregion Properties

        #region Methods

        public static PDOMapping PDOMapping2ToPDOMapping(PDOMapping2 pdoMapping2)
        {
            return pdoMapping2._mapping;
        }

        public static PDOMapping2 PDOMappingToPDOMapping2(PDOMapping pdoMapping)
        {
            return new PDOMapping2(pdoMapping);
        }

        #endregion Methods
    }

    public class PDOManager : IPDOManager
    {
        #region Fields (2)

        private IMetaObject _metaSlave;
        private EDSFileHelper _edsHelper;

        #endregion Fields

        #region Constructors (1)

        public PDOManager(IMetaObject metaObject)
        {
            MetaObject = metaObject;
        }

        #endregion Constructors

        #region Properties (1)

        public IMetaObject MetaObject
        {
            get
            {
                return _metaSlave;
            }
            set
            {
                // A null meta object, or one that CANHelper does not recognise as a CANopen slave,
                // throws, and the earlier slave and EDS helper stay unchanged.
                if (value != null && CANHelper.IsCANopenSlave(value))
                {
                    _metaSlave = value;
                    // A new EDS helper is built for each slave that is assigned, so the PDO
                    // helpers always read the current slave's EDS data.
                    _edsHelper = new EDSFileHelper(_metaSlave);
                }
                else
                {
                    throw new Exception("SlaveMetaObject is no valid CANopen slave device.");
                }
            }
        }

        #endregion Properties

        #region Methods (4)

        // Public Methods (4) 

        public IPDO CreatePDO(PDOType eType, uint uiIndex)
        {
            // An RPDO is a receive PDO; every other type is created as a transmit PDO.
            bool isRcv = eType == PDOType.pdoRPDO;
            IPDO newPDO = null;
            var devObj = CANHelper.GetDeviceObject(MetaObject);
            var con = CANHelper.GetRemoteDeviceConnector(devObj);
            PDOHelper pdoHelper = new PDOHelper(isRcv, devObj, _edsHelper);

            // The object directory is built through the EDS helper before the PDO helper creates
            // the PDO at the given index.
            _edsHelper.CreateObjectDirectory();
            PDO pdo = pdoHelper.CreateNewPdo((int)uiIndex);
            // When the PDO helper returns no PDO, CreatePDO returns null and no wrapper is built.
            if (pdo != null)
            {
                newPDO = new PDO2(pdo);
            }
            return newPDO;
        }

        public IPDOMapping CreateMapping(uint uiIndex, ushort usSubIndex, uint uiBitLength)
        {
            PDOMapping2 mapping = null;
            // Both index and sub-index are cast down before the lookup, so a sub-index above 255
            // wraps to a different sub-index.
            ODObject odObj = _edsHelper.CreateObjectDirectory().GetObject((int)uiIndex, (byte)usSubIndex);
            if(odObj != null)
            {
                // The mapping's name is taken from the object-directory entry; if no entry exists
                // there, CreateMapping returns null.
                mapping = new PDOMapping2(new PDOMapping() { uiIndex = uiIndex, usSubIndex = usSubIndex, uiLength = uiBitLength, stName = odObj.sName });
            }
            return mapping;
        }

        public IList<IPDO> LoadPDOs(PDOType eType)
        {
            PDOHelper pdoHelper = new PDOHelper(eType == PDOType.pdoRPDO, CANHelper.GetDeviceObject(MetaObject), _edsHelper);
            pdoHelper.LoadPDOFromConfig();
            // Each PDO that the helper loads from the configuration is wrapped in a new PDO2, so
            // the wrappers in one result are separate from those in another.
            return pdoHelper.GetPDOParameter.ConvertAll<PDO2>(PDO2.PDOToPDO2).ToLList<IPDO>();
        }

        public void SavePDOs(PDOType eType, IList<IPDO> lPDOs)
        {
            // Saving is allowed only when the meta object is marked for modification; otherwise
            // SavePDOs throws and writes nothing.
            if (MetaObject.IsToModify)
            {
                var devObj = CANHelper.GetDeviceObject(MetaObject);
                var con = CANHelper.GetRemoteDeviceConnector(devObj);
                List<PDO> lPdos = new List<PDO>();
                foreach (IPDO pdo in lPDOs)
                {
                    PDO curPdo = PDO2.IPDOToPDO(pdo);
                    // Each PDO's stored mapping list is cleared and rebuilt from the wrapper's
                    // Mapping list, so entries added to or removed from that list are what get
                    // saved.
                    curPdo.pdomapping.Clear();
                    foreach (IPDOMapping mapping in pdo.Mapping)
                    {
                        // Every mapping must be a PDOMapping2; any other IPDOMapping gives null
                        // from the cast and makes the unwrap throw.
                        curPdo.pdomapping.Add(PDOMapping2.PDOMapping2ToPDOMapping(mapping as PDOMapping2));
                    }
                    lPdos.Add(curPdo);
                }
                PDOHelper pdoHelper = new PDOHelper(eType == PDOType.pdoRPDO, devObj, lPdos, _edsHelper);

                // The configuration is written before the IO mapping is created from the same PDO
                // list and connector.
                pdoHelper.SaveToConfig(con);
                pdoHelper.CreateIOMapping(con);
            }
            else
            {
                throw new Exception("SlaveMetaObject is no modifiable CANopen slave device.");
            }
        }

        #endregion Methods
    }
}
