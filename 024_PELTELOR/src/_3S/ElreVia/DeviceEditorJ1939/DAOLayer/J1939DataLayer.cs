/*
 * Defines the two business objects that the DAO layer fills from the database: a J1939 parameter
 * group and a signal. ParameterGroup keeps its PGN inside a PGN object and derives the data page
 * bit and the addressing type from it, while its SignalList is filled separately. Signal holds the
 * scaling, range and layout of one SPN, plus an optional link to the group and bit position it was
 * loaded for.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer
{
    #region Database Classes (PG, Signal)

    /// <summary>
    /// Business object for ParameterGroup datatype
    /// </summary>
    public class ParameterGroup
    {
        /// <summary>
        /// uiPGN reads and writes through this object, and Type asks it for the PDU format.
        /// </summary>
        protected PGN _PGN = new PGN();
        protected string _sName = string.Empty;
        protected string _sDescription = string.Empty;
        protected ushort _usLength;
        protected byte _byPriority;
        /// <summary>
        /// Stays null until the DAO's LoadSignalRelations assigns it.
        /// </summary>
        protected List<Signal> _SignalList;

        public enum PGType
        {
            BROADCAST = 0,
            P2P
        }

        #region accessors

        public virtual uint uiPGN
        {
            get { return _PGN.uiPGN; }
            set { _PGN.uiPGN = value; }
        }

        public virtual string sName
        {
            get { return _sName; }
            set { _sName = value; }
        }

        public virtual string sDescription
        {
            get { return _sDescription; }
            set { _sDescription = value; }
        }

        public virtual ushort usLength
        {
            get { return _usLength; }
            set { _usLength = value; }
        }

        public virtual byte byPriority
        {
            get { return _byPriority; }
            set { _byPriority = value; }
        }

        public virtual List<Signal> SignalList
        {
            get { return _SignalList; }
            set { _SignalList = value; }
        }

        /// <summary>
        /// Returns bit 16 of the PGN; for example, 0x1FEF1 gives 1 and 0xFEF1 gives 0.
        /// </summary>
        public byte Datapage
        {
            get
            {
                return (byte)((uiPGN >> 16) & 0x01);
            }
        }

        /// <summary>
        /// Follows the J1939 PDU split: a PDU format of 239 or less, such as 0xEA, is
        /// destination-specific and reported as P2P, while 240 and above, such as 0xFE, is reported
        /// as broadcast.
        /// </summary>
        public PGType Type 
        {
            get
            {
                if (_PGN.PDUFormat <= 239)
                    return PGType.P2P;
                else
                    return PGType.BROADCAST;
            }
        
        }
        #endregion
    }

    /// <summary>
    /// Business object for a Signal datatype
    /// </summary>
    public class Signal
    {
        protected uint _uiSPN;
        protected string _sName = string.Empty;
        protected string _sDescription = string.Empty;
        protected string _sUnit = string.Empty;
        protected bool _bBigEndian;
        protected ushort _usBitSize;
        protected J1939Datatype _eDatatype;
        protected double _dMin;
        protected double _dMax;
        protected double _dScaling;
        protected double _dOffset;
        /// <summary>
        /// Null unless the signal was loaded through FindSignalsByPGN, which records the PGN it was
        /// queried for and its bit position in that group.
        /// </summary>
        protected PGLink _Link;

        #region accessors
        /// <summary>
        /// Places a signal inside one parameter group by pairing that group's PGN with the signal's
        /// bit position there.
        /// </summary>
        public class PGLink
        {
            public uint uiPGN;
            public ushort usBitPos;
        }

        public virtual uint uiSPN
        {
            get { return _uiSPN; }
            set { _uiSPN = value; }
        }

        public virtual string sName
        {
            get { return _sName; }
            set { _sName = value; }
        }

        public virtual string sDescription
        {
            get { return _sDescription; }
            set { _sDescription = value; }
        }

        public virtual string sUnit
        {
            get { return _sUnit; }
            set { _sUnit = value; }
        }

        public virtual bool bBigEndian
        {
            get { return _bBigEndian; }
            set { _bBigEndian = value; }
        }

        public virtual ushort usBitSize
        {
            get { return _usBitSize; }
            set { _usBitSize = value; }
        }

        public virtual J1939Datatype eDatatype
        {
            get { return _eDatatype; }
            set { _eDatatype = value; }
        }

        public virtual double dMin
        {
            get { return _dMin; }
            set { _dMin = value; }
        }

        public virtual double dMax
        {
            get { return _dMax; }
            set { _dMax = value; }
        }

        public virtual double dScaling
        {
            get { return _dScaling; }
            set { _dScaling = value; }
        }

        public virtual double dOffset
        {
            get { return _dOffset; }
            set { _dOffset = value; }
        }

        public virtual PGLink Link
        {
            get { return _Link; }
            set { _Link = value; }
        }
        #endregion
    }
    #endregion

}
