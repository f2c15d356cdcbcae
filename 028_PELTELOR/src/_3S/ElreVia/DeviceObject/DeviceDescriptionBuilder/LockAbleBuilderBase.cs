/*
 * Adds a lock flag to a builder, false on construction and set by SetLock. This class has no call
 * that clears the flag, and it does not read the flag itself.
 */
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    internal abstract class LockAbleBuilderBase : BuilderBase, ILockAble
    {
        #region constructor

        public LockAbleBuilderBase(BuilderContext context, string[] stChildNames)
            : base(context, stChildNames)
        {
            this._bLock = false;
        }

        public LockAbleBuilderBase(BuilderContext context)
            : this(context, null)
        {
        }
        #endregion

        #region fields
        protected bool _bLock;
        #endregion

        #region ILockAble Members

        public void SetLock()
        {
            this._bLock = true;
        }

        #endregion
    }
}
