/*
 * Exposes the inherited id generator's behaviour through explicit IUniqueIdGenerator members, each
 * forwarding its arguments and result unchanged to the base method of the same name.
 */
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.POUObject
{
    /// <summary>
    /// Because these members are explicit, they are reached only through an IUniqueIdGenerator
    /// reference; the base. prefix sends each call to the inherited method rather than back into
    /// this forwarder.
    /// </summary>
    class LocalUniqueIdGenerator : DefaultUniqueIdGenerator, IUniqueIdGenerator
    {
        void IUniqueIdGenerator.Reset() 
        {
            base.Reset();
        }

        long IUniqueIdGenerator.GetNext(bool bMarkAsUsed)
        {
            return base.GetNext(bMarkAsUsed);
        }

        void IUniqueIdGenerator.Use(long nId)
        {
            base.Use(nId);
        }

        bool IUniqueIdGenerator.IsUsed(long nId)
        {
            return base.IsUsed(nId);
        }

        void IUniqueIdGenerator.RestoreFromString(string st)
        {
            base.RestoreFromString(st);
        }

        string IUniqueIdGenerator.StoreToString()
        {
            return base.StoreToString();
        }
    }
}
