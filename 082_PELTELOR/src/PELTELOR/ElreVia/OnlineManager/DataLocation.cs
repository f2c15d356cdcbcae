/*
 * Describes a plain location by a 16-bit area and an offset. Every retain and bit member returns a
 * fixed value, so an instance never reports a retain location, a relative address or a bit number.
 * Equality and validity depend only on area and offset.
 */
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.OnlineManager
{
        public class DataLocation : IDataLocation
        {
                private ushort _usArea;
                private int _iOffset;

                public DataLocation(ushort usArea, int iOffset)
                {
                        _usArea = usArea;
                        _iOffset = iOffset;                        
                }
                public bool HasRetainLocation
                {
                        get { return false; }
                }
                public int OffsetRetain
                {
                        get { return 0; }
                }
                /// <summary>
                /// Only another DataLocation with the same area and offset counts as equal; null or
                /// any other IDataLocation implementation gives false.
                /// </summary>
                public bool IsEqual(IDataLocation locIn)
                {
                        DataLocation loc = locIn as DataLocation;
                        if (loc == null)
                                return false;

                        return (Area == loc.Area && Offset == loc.Offset);
                }
                /// <summary>
                /// Returns the same 0xFFFF value that IsValid rejects as an area.
                /// </summary>
                public ushort AreaRetain
                {
                        get { return 0xFFFF; }
                }                
                public bool IsRelativ
                {
                        get { return false; }
                }
                public bool IsBitLocation
                {
                        get { return false; }
                }
                public ushort Area
                {
                        get { return _usArea; }
                }
                public int Offset
                {
                        get { return _iOffset; }
                }
                public byte BitNr
                {
                        get { return 0xFF; }
                }
                /// <summary>
                /// Either value alone makes the location invalid: (0xFFFF, 12) and (3, -1) both
                /// give false, while (3, 12) gives true.
                /// </summary>
                internal bool IsValid()
                {
                        return Area != 0xFFFF && Offset != -1;
                }
        }
}
