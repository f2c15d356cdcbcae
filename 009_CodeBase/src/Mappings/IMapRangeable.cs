namespace CodeBase.Mappings
{
    using System;
    using System.Linq;

    /// <summary>
    /// This interface is used to get the <see cref="MapRange"/> class.
    /// </summary>
    public interface IMapRangeable
    {
        /// <summary>
        /// Gets the Map Range from the <see cref="PropertyDescription"/>.
        /// </summary>
        MapRange MapRangeInformations { get; }
    }
}
