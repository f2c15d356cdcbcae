/*
 * Holds a named signature with an attribute string and lists of Variable objects grouped under
 * string keys.
 */
namespace ImportExport.Commands
{
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;

    public class Signature
    {
        public string Name { get; set; }

        public string Attributes { get; set; }

        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "TODO: Fix and remove this when possible.")]
        public Dictionary<string, List<ImportExport.Commands.Variable>> Variables { get; set; }
    }
}
