namespace Protocols.Categories
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;

    using PELTELOR.ElreVia.DeviceObject;

    /// <summary>
    /// Base category of the protocols plugin categories.
    /// </summary>
    public abstract class BaseCategory : IDeviceCategory
    {
        /// <inheritdoc/>
        public virtual string Description => Name;

        /// <inheritdoc/>
        public virtual Icon LargeIcon => null;

        /// <inheritdoc/>
        public virtual Guid ParentDeviceCategory => Guid.Empty;

        /// <inheritdoc/>
        public abstract string Name { get; }

        /// <inheritdoc/>
        public virtual Icon SmallIcon => null;

        /// <inheritdoc/>
        public abstract int Category { get; }
    }
}
