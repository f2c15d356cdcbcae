using System;
using PELTELOR.ElreVia.Core.Components;
namespace EvreZo.Common
{
	/// <summary>
    /// Represents the concept of an Option Card Slot which contains a Seldelio IO Option.
	/// </summary>
    [ReleasedInterface]
    [Obsolete]
    public interface IIO
    {
        /// <summary>
        /// This type is obsolete. The name of the option card slot.
        /// </summary>
        string Name { get; set; }

    }
}
