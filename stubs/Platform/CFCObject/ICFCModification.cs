// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.CFCObject
{
    public interface ICFCModification
    {
        bool DeletedBefore { get; set; }

        bool DeletedAfter { get; set; }

        bool Accepted { get; set; }

        bool Changed { get; set; }

        bool Deleted { get; set; }

        bool Added { get; set; }

        bool IsModified { get; }

        void CopyFrom(ICFCModification source);
    }
}
