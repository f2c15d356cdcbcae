using System;
using System.ComponentModel;
using PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    /// <summary>
    /// The parameter group the user defines in the add dialog instead of taking one from the
    /// database: the PGN (or its data page, PDU format and PDU specific byte), name, description,
    /// length and priority, with the error that keeps it from being added.
    /// </summary>
    public class CustomPGModel : INotifyPropertyChanged, IDataErrorInfo
    {
        private readonly ParameterGroup _pg = new ParameterGroup { sName = "PG", usLength = 8, byPriority = 6, uiPGN = 0xFF00 };

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The direction the group is added for (transmitted or received).
        /// </summary>
        public bool Tx { get; set; }

        /// <summary>
        /// Whether the group is added to the local device.
        /// </summary>
        public bool LocalDevice { get; set; }

        public ParameterGroup PG
        {
            get { return _pg; }
        }

        private void NotifyPropertyChanged(string stName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(stName));
        }

        private void SetPGN(uint uiPGN)
        {
            _pg.uiPGN = uiPGN & 0x3FFFF;
            foreach (string stName in new[] { "PGN", "Datapage", "Reserved", "PDUFormat", "PDUSpecific" })
                NotifyPropertyChanged(stName);
        }

        public uint PGN
        {
            get { return _pg.uiPGN; }
            set { SetPGN(value); }
        }

        public byte Datapage
        {
            get { return (byte)((_pg.uiPGN >> 16) & 1); }
            set { SetPGN((_pg.uiPGN & ~0x10000u) | ((uint)(value & 1) << 16)); }
        }

        public byte Reserved
        {
            get { return (byte)((_pg.uiPGN >> 17) & 1); }
            set { SetPGN((_pg.uiPGN & ~0x20000u) | ((uint)(value & 1) << 17)); }
        }

        public byte PDUFormat
        {
            get { return (byte)((_pg.uiPGN >> 8) & 0xFF); }
            set { SetPGN((_pg.uiPGN & ~0xFF00u) | ((uint)value << 8)); }
        }

        public byte PDUSpecific
        {
            get { return (byte)(_pg.uiPGN & 0xFF); }
            set { SetPGN((_pg.uiPGN & ~0xFFu) | value); }
        }

        public string Name
        {
            get { return _pg.sName; }
            set
            {
                _pg.sName = value;
                NotifyPropertyChanged("Name");
            }
        }

        public string Description
        {
            get { return _pg.sDescription; }
            set
            {
                _pg.sDescription = value;
                NotifyPropertyChanged("Description");
            }
        }

        public ushort Length
        {
            get { return _pg.usLength; }
            set
            {
                _pg.usLength = value;
                NotifyPropertyChanged("Length");
            }
        }

        public byte Priority
        {
            get { return _pg.byPriority; }
            set
            {
                _pg.byPriority = value;
                NotifyPropertyChanged("Priority");
            }
        }

        /// <summary>
        /// The first error of the group, or null: a name is needed, the length is 1..1785 bytes,
        /// the priority 0..7, and a peer-to-peer group (PDU format below 240) names no destination
        /// in its PGN.
        /// </summary>
        public string Error
        {
            get { return this["Name"] ?? this["Length"] ?? this["Priority"] ?? this["PDUSpecific"]; }
        }

        public string this[string columnName]
        {
            get
            {
                switch (columnName)
                {
                    case "Name":
                        return string.IsNullOrEmpty(_pg.sName) ? Strings.ErrorNoName : null;
                    case "Length":
                        return _pg.usLength < 1 || _pg.usLength > 1785 ? Strings.ErrorLength : null;
                    case "Priority":
                        return _pg.byPriority > 7 ? Strings.ErrorPriority : null;
                    case "PDUSpecific":
                        return PDUFormat < 240 && PDUSpecific != 0 ? Strings.ErrorPDUSpecific : null;
                    default:
                        return null;
                }
            }
        }
    }
}
