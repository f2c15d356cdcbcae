namespace PELTELOR.ElreVia.DeviceEditorSercos3 {

	/// <summary>
	/// General datatype, that can be resolved to smaller types
	/// </summary>
	public class DataType {

		#region Fields

		private string _stIecDataType;

		private int _nSize;

		private bool _bSigned;

		/// <summary>
		/// -1 marks that no bit range is set, which holds for every byte-sized type.
		/// </summary>
		private int _nFirstBit = -1;

		private int _nLastBit = -1;

		#endregion


		#region Constructor

		public DataType(string stIecDataType, int nSize, bool bSigned) {
			_stIecDataType = stIecDataType;
			_nSize = nSize;
			_bSigned = bSigned;
		}

		/// <summary>
		/// A null IEC type name is what makes this a bitfield; Size stays 0 and IsSigned false.
		/// </summary>
		public DataType(int nFirstBit, int nLastBit) {
			_stIecDataType = null;
			_nFirstBit = nFirstBit;
			_nLastBit = nLastBit;
		}

		#endregion


		#region Properties

		/// <summary>
		/// Holds the iec Datatype of the instance
		/// </summary>
		public string IecDataType {
			get {
				if (_stIecDataType != null) {
					return _stIecDataType;
				}
				else {
					// Bitfields report an empty name here, so test IsBitfield rather than
					// comparing this string.
					return "";
				}
			}
		}

		/// <summary>
		/// Size of the datatype in Byte
		/// </summary>
		public int Size {
			get {
				return _nSize;
			}

		}
		/// <summary>
		/// Defines the kind of integer representation
		/// </summary>
		public bool IsSigned {
			get {
				return _bSigned;
			}
		}

		/// <summary>
		/// First bit of a ByteBit parameter
		/// </summary>
		public int FirstBit {
			get {
				return _nFirstBit;
			}
		}

		/// <summary>
		/// Last bit of a ByteBit parameter
		/// </summary>
		public int LastBit {
			get {
				return _nLastBit;
			}
		}

		/// <summary>
		/// Is the type a bitfield?
		/// </summary>
		public bool IsBitfield {
			get { return (_stIecDataType == null); }
		}
		#endregion

		#region methodes

		public DataType Duplicate() {
			// The initializer copies the bit range too, since the three-argument constructor
			// leaves it at -1.
			return new DataType(_stIecDataType, _nSize, _bSigned) { _nFirstBit = _nFirstBit, _nLastBit = _nLastBit };
		}

		#endregion

	}
}
