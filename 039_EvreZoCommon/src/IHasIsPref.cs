using PELTELOR.ElreVia.Core.Components;
using EvreZo.Common.SoftParameters;

namespace EvreZo.Common
{
    /// <summary>
    /// Represents that this item is a Pref' item
    /// </summary>
    [ReleasedInterface]
    public interface IHasIsPref
    {
        /// <summary>
        /// Gets or sets a value indicating whether this instance is 'Pref'.
        /// </summary>
        /// <value><c>true</c> if this instance is am element with a Pref' value and an original value; otherwise, <c>false</c>.</value>
        bool IsPref { get; set; }

        /// <summary>
        /// Gets or sets the parameter value.
        /// </summary>
        /// <value>The value.</value>
        object Value { get; set; }
        /// <summary>
        /// The value read from the drive. It has no setter, so edits go through Value.
        /// </summary>
        object OnlineValue { get; }
        /// <summary>
        /// Looks up another data element by its parameter id.
        /// </summary>
        IDataElementNode GetDataElement(long id);
        /// <summary>
        /// Gives the provider of parameter sets for this element.
        /// </summary>
        IParameterSetProvider GetParameterSetProvider();
    }
}
