// Stand-in for the platform (declared from what its callers use): a pragma attribute of a
// declaration whose value is a string (checked against the allowed values where there are any).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CFCObject
{
    public class CheckedStringAttribute : IAttribute
    {
        public CheckedStringAttribute(string stName, string stDescription, string[] allowedValues, AttributeScope scope)
        {
            Name = stName;
            Description = stDescription;
            AllowedValues = allowedValues;
            Scope = scope;
        }

        public string Name { get; private set; }

        public string Description { get; private set; }

        /// <summary>The values the attribute may take; null for any string.</summary>
        public string[] AllowedValues { get; private set; }

        public AttributeScope Scope { get; private set; }
    }
}
