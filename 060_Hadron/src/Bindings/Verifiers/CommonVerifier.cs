using System.Globalization;
using System.Reflection;
using CodeBase.Mappings;

namespace Hadron.Bindings.Verifiers
{
    /// <summary>
    /// Methods that can be used in device verifier.
    /// </summary>
    public static class CommonVerifier
    {
        /// <summary>
        /// Gets the <see cref="FieldInfo"/> that corresponds to the given field in the specified type.
        /// </summary>
        /// <param name="type">The type with the field.</param>
        /// <param name="field">The name of the field.</param>
        /// <exception cref="IncorrectFieldNameException">
        /// Thrown when the specified field does not exist for the given type.
        /// </exception>
        /// <returns>The <see cref="FieldInfo"/> that corresponds to the field.</returns>
        public static FieldInfo GetFieldInfo(System.Type type, string field)
        {
            // Static, instance, public and non-public fields are all searched, but GetField
            // returns only fields declared on this type, so base types are walked next.
            FieldInfo fieldInfo =
                type.GetField(
                field,
                BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);

            if (fieldInfo != null)
            {
                return fieldInfo;
            }

            // The search climbs one base type at a time until it reaches object, whose BaseType is
            // null.
            if (type.BaseType != null)
            {
                return GetFieldInfo(type.BaseType, field);
            }

            // The exception is thrown only after the whole type chain has been searched with no
            // match.
            throw new
                IncorrectFieldNameException(
                    string.Format(
                        CultureInfo.InvariantCulture,
                        "The field {0} does not exists in the device binding.",
                        field));
        }
    }
}
