/*
 * Holds the address description of one traced value and decides whether two such descriptions name
 * the same thing. Several fields start at non-zero defaults such as maximum values, -1 or an
 * invalid type class. IsEqualTo first requires the type class and address flags to match, then
 * compares only the fields that the flag value selects.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.TraceObject
{
    [TypeGuid("{D76BB3DD-C9FD-4ad7-9F75-9D9AC6387A89}")]
    [StorageVersion("3.3.0.0")]
    public class TraceMgrInfo : GenericObject2, ITraceMgrInfo4
    {
		/// <summary>
		/// Default address kind for a new instance; IsEqualTo uses this value to choose which other
		/// fields take part in the comparison.
		/// </summary>
		AddressFlags _afAddressFlags  = AddressFlags.ebsAdrExtSegadr;
		[DefaultDuplication(DuplicationMethod.ByCopy)] public AddressFlags afAddressFlags
		{
			get { return _afAddressFlags; }
			set { _afAddressFlags = value; }
		}

		uint _uiOffset;
		[DefaultDuplication(DuplicationMethod.ByCopy)] public uint uiOffset
		{
			get { return _uiOffset; }
			set { _uiOffset = value; }
		}

		ushort _usArea = ushort.MaxValue;
		[DefaultDuplication(DuplicationMethod.ByCopy)] public ushort usArea
		{
			get { return _usArea; }
			set { _usArea = value; }
		}
		
		uint _uiAddress;
		[DefaultDuplication(DuplicationMethod.ByCopy)] public uint uiAddress
		{
			get { return _uiAddress; }
			set { _uiAddress = value; }
		}

		TypeClass _tcTypeClass = TypeClass.tcInvalidType;
		[DefaultDuplication(DuplicationMethod.ByCopy)] public TypeClass tcTypeClass
		{
			get { return _tcTypeClass; }
			set { _tcTypeClass = value; }
		}

		uint _uiSize = 0xFFFFFFF;
		[DefaultDuplication(DuplicationMethod.ByCopy)] public uint uiSize
		{
			get { return _uiSize; }
			set { _uiSize = value; }
		}

		int _nBitOffset = -1;
		[DefaultDuplication(DuplicationMethod.ByCopy)] public int nBitOffset
		{
			get { return _nBitOffset; }
			set { _nBitOffset = value; }
		}

		uint _uiParameterId = uint.MaxValue;
		[DefaultDuplication(DuplicationMethod.ByCopy)] public uint uiParameterId
		{
			get { return _uiParameterId; }
			set { _uiParameterId = value; }
		}

		uint _uiModuleType = uint.MaxValue;
		[DefaultDuplication(DuplicationMethod.ByCopy)] public uint uiModuleType
		{
			get { return _uiModuleType; }
			set { _uiModuleType = value; }
		}

		uint _uiInstance = uint.MaxValue;
		[DefaultDuplication(DuplicationMethod.ByCopy)] public uint uiInstance
		{
			get { return _uiInstance; }
			set { _uiInstance = value; }
		}

        /// <summary>
        /// Raw service bytes, compared byte by byte when the address flags carry both the extended
        /// segment and service bits.
        /// </summary>
        byte[] _monitoringService;
        [DefaultDuplication(DuplicationMethod.ByCopy)]
        public byte[] MonitoringService
        {
            get { return _monitoringService; }
            set
            {
                _monitoringService = value;
            }
        }

        /// <summary>
        /// Held as a list; IsEqualTo copies both sides to arrays before comparing them.
        /// </summary>
        IList<byte> _monitoring2ByteCode;
        [DefaultDuplication(DuplicationMethod.ByCopy)]
        public IList<byte> Monitoring2ByteCode
        {
            get { return _monitoring2ByteCode; }
            set { _monitoring2ByteCode = value; }
        }

        /// <summary>
        /// Example: two infos with equal type classes and flags equal to ebsAdrDP match when
        /// parameter id, module type, instance and offset agree, even if area or address differ.
        /// The branches are tried in order and the first whose test holds decides. A flag value
        /// that fits none of them leaves the result true once type class and flags agree.
        /// </summary>
        public bool IsEqualTo(ITraceMgrInfo other)
        {
            bool isEquals = true;
            if (isEquals)
            {
                isEquals = tcTypeClass == other.tcTypeClass;
            }
            AddressFlags af = AddressFlags.ebsAdrNo;
            if (isEquals)
            {
                af = afAddressFlags;
                isEquals = af == other.afAddressFlags;
            }
            if (isEquals)
            {
                // Area-and-offset comparison for the combined flag case, tested before the
                // exact-value cases below it.
                if ((af & AddressFlags.ebsAdrNo) != 0 && (af & AddressFlags.ebsAdrExtSegadr) != 0)
                {
                    isEquals = usArea == other.usArea && uiOffset == other.uiOffset;
                }
                else if (AddressFlags.ebsAdrDP == af || AddressFlags.ebsAdrPA == af)
                {
                    isEquals = uiParameterId == other.uiParameterId && uiModuleType == other.uiModuleType
                        && uiInstance == other.uiInstance && uiOffset == other.uiOffset;
                }
                else if (AddressFlags.ebsAdrSh == af)
                {
                    isEquals = usArea == other.usArea && uiInstance == other.uiInstance
                                && uiAddress == other.uiAddress && uiOffset == other.uiOffset;
                }
                else if ((af & AddressFlags.ebsAdrExtSegadr) != 0 && (af & AddressFlags.ebsAdrService) != 0)
                {
                    // If this side has no service array, the other object does not expose one, or
                    // its array is null, the bytes are not compared and the result stays true.
                    ITraceMgrInfo2 otherWithService = other as ITraceMgrInfo2;
                    if (MonitoringService != null && otherWithService != null
                        && otherWithService.MonitoringService != null)
                    {
                        isEquals = AreEqual(MonitoringService, otherWithService.MonitoringService);
                    }
                }
                else if ((af & AddressFlags.ebsAdrExtSegadr) != 0 && (af & AddressFlags.ebsAddrMonitoringService2) != 0)
                {
                    ITraceMgrInfo3 otherWithService2 = other as ITraceMgrInfo3;
                    if (Monitoring2ByteCode != null && otherWithService2 != null
                        && otherWithService2.Monitoring2ByteCode != null)
                    {
                        // Copying both lists to arrays lets the same length-then-bytes comparison
                        // serve both service forms.
                        byte[] thisMMS2ByteCode = Fun.ToArr<byte>(Monitoring2ByteCode);
                        byte[] otherMMS2ByteCode = Fun.ToArr<byte>(otherWithService2.Monitoring2ByteCode);
                        isEquals = AreEqual(thisMMS2ByteCode, otherMMS2ByteCode);
                    }
                }
            }
            return isEquals;
        }

        /// <summary>
        /// Unequal lengths fail at once; otherwise the loop stops at the first differing byte.
        /// Example: {1,2,3} against {1,2,4} passes indices 0 and 1 and fails at 2, returning false.
        /// Two empty arrays return true.
        /// </summary>
        private bool AreEqual(byte[] byteArray1, byte[] byteArray2)
        {
            int length = byteArray1.Length;
            bool isEqual = length == byteArray2.Length;
            int index = 0;
            while (isEqual && index < length)
            {
                isEqual = byteArray1[index] == byteArray2[index];
                if (isEqual)
                {
                    index++;
                }
            }
            return isEqual;
        }
    }
}
