/*
 * Generic contract for a typed task setting: a default, an array of valid values, read-only and
 * has-value flags, string conversion and validation.
 */
using System.Diagnostics.CodeAnalysis;

namespace CodeBase.Customization
{
    public interface ITaskValue<T>
    {
        T DefaultValue { get; }

        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "It's better to be a property that a method.")]
        T[] ValidValues { get; }

        bool IsReadOnly { get; }
        bool HasValue { get; }

        T Convert(string value);

        bool ValidadeValue(string value);

        bool ValidadeValue(T value);
    }
}
