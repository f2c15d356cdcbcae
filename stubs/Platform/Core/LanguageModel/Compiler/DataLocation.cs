// Stand-in for the platform's compiler: where a variable lives, an offset in a data area or,
// relative, in the frame of the POU.
namespace PELTELOR.ElreVia.Core.LanguageModel.Compiler
{
    public class DataLocation : IDataLocation
    {
        public DataLocation(ushort area, int nOffset, bool bRelative)
        {
            Area = area;
            Offset = nOffset;
            IsRelativ = bRelative;
        }

        public ushort Area { get; private set; }

        /// <summary>The stand-in compiler keeps no retain copies of variables.</summary>
        public bool HasRetainLocation
        {
            get { return false; }
        }

        public ushort AreaRetain
        {
            get { return 0; }
        }

        public int OffsetRetain
        {
            get { return 0; }
        }

        public int Offset { get; private set; }

        public bool IsRelativ { get; private set; }

        public byte BitNr
        {
            get { return 0; }
        }

        public bool IsBitLocation
        {
            get { return false; }
        }

        public bool IsEqual(IDataLocation other)
        {
            return other != null && other.Area == Area && other.Offset == Offset && other.IsRelativ == IsRelativ;
        }
    }
}
