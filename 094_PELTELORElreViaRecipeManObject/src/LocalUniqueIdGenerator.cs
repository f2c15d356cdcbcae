/*
 * Implements IUniqueIdGenerator explicitly by forwarding each member to the inherited
 * DefaultUniqueIdGenerator, so id allocation, used-state tracking and string persistence all
 * behave as in the base class.
 */
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.RecipeManObject;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.RecipeManObject
{
    /// <summary>
    /// No specific unique id generator needed. We will use the default generator.
    /// </summary>
    internal class LocalUniqueIdGenerator :  PELTELOR.ElreVia.Utilities.DefaultUniqueIdGenerator, PELTELOR.ElreVia.Core.Objects.IUniqueIdGenerator
    {
        #region IUniqueIdGenerator Member

        void PELTELOR.ElreVia.Core.Objects.IUniqueIdGenerator.Reset()
        {
            base.Reset();
        }

        /// <summary>
        /// bMarkAsUsed is passed through unchanged; the base class decides whether the returned id
        /// is reserved.
        /// </summary>
        long PELTELOR.ElreVia.Core.Objects.IUniqueIdGenerator.GetNext(bool bMarkAsUsed)
        {
            return base.GetNext(bMarkAsUsed);
        }

        void PELTELOR.ElreVia.Core.Objects.IUniqueIdGenerator.Use(long nId)
        {
            base.Use(nId);
        }

        bool PELTELOR.ElreVia.Core.Objects.IUniqueIdGenerator.IsUsed(long nId)
        {
            return base.IsUsed(nId);
        }

        /// <summary>
        /// Reads back the string form produced by StoreToString; the format is defined by the base
        /// class.
        /// </summary>
        void PELTELOR.ElreVia.Core.Objects.IUniqueIdGenerator.RestoreFromString(string st)
        {
            base.RestoreFromString(st);
        }

        string PELTELOR.ElreVia.Core.Objects.IUniqueIdGenerator.StoreToString()
        {
            return base.StoreToString();
        }

        #endregion
    }
}
