// What the "description" file of an element
// folder holds (an element's identification as stored in the repository).
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    /// <summary>
    /// The class has no constructor and no logic of its own: every value is a plain auto-property,
    /// so nothing here checks the data. Reference-typed values (strings, arrays, hashtables,
    /// dictionaries, TypeNodeTree) stay null until something sets them.
    /// </summary>
    [TypeGuid("{4f7d2c90-8e15-4a63-b3d1-6c2e9f05a8b7}")]
    public class VisualElementPersistentInfo : GenericObject2
    {
        [DefaultSerialization("Name")]
        public string Name { get; set; }

        [DefaultSerialization("TypeName")]
        public string TypeName { get; set; }

        [DefaultSerialization("Category")]
        public string Category { get; set; }

        [DefaultSerialization("Description")]
        public string Description { get; set; }

        [DefaultSerialization("LibDisplayName")]
        public string LibDisplayName { get; set; }

        /// <summary>
        /// SubTypes, Inputs and AdditionalLibraries store the array reference as given. A caller
        /// that later changes the array also changes what this object holds.
        /// </summary>
        [DefaultSerialization("SubTypes")]
        public string[] SubTypes { get; set; }

        [DefaultSerialization("Inputs")]
        public string[] Inputs { get; set; }

        [DefaultSerialization("AdditionalLibraries")]
        public string[] AdditionalLibraries { get; set; }

        [DefaultSerialization("SubElemMember")]
        public string SubElemMember { get; set; }

        [DefaultSerialization("Type")]
        public VisualElementType Type { get; set; }

        [DefaultSerialization("TypeNodeTree")]
        public ITypeNodeTree TypeNodeTree { get; set; }

        [DefaultSerialization("AvailableEvents")]
        public AvailableInputEvent[] AvailableEvents { get; set; }

        /// <summary>
        /// NumberOfLmGuids and SortFlag are plain ints with no range check, and they are 0 on a new
        /// instance.
        /// </summary>
        [DefaultSerialization("NumberOfLmGuids")]
        public int NumberOfLmGuids { get; set; }

        [DefaultSerialization("SortFlag")]
        public int SortFlag { get; set; }

        [DefaultSerialization("VisualElemDelegate")]
        public string VisualElemDelegate { get; set; }

        /// <summary>
        /// Attributes and Interfaces are untyped Hashtables, so nothing here fixes their key or
        /// value types. Readers must cast what they take out.
        /// </summary>
        [DefaultSerialization("Attributes")]
        public Hashtable Attributes { get; set; }

        [DefaultSerialization("Interfaces")]
        public Hashtable Interfaces { get; set; }

        /// <summary>
        /// Visible is false on a new instance until it is set.
        /// </summary>
        [DefaultSerialization("Visible")]
        public bool Visible { get; set; }

        /// <summary>
        /// MinimalPaintBufferSize is a uint, so it cannot hold a negative size.
        /// </summary>
        [DefaultSerialization("MinimalPaintBufferSize")]
        public uint MinimalPaintBufferSize { get; set; }

        [DefaultSerialization("NameLocalization")]
        public Dictionary<string, string> NameLocalization { get; set; }

        [DefaultSerialization("DescLocalization")]
        public Dictionary<string, string> DescLocalization { get; set; }

        [DefaultSerialization("CategoryLocalization")]
        public Dictionary<string, string> CategoryLocalization { get; set; }

        /// <summary>
        /// Unlike the three localization dictionaries above, which map a key to one string,
        /// SubElementLocalization maps each key to an array of strings.
        /// </summary>
        [DefaultSerialization("SubElementLocalization")]
        public Dictionary<string, string[]> SubElementLocalization { get; set; }

        [DefaultSerialization("SubTypesLibrary")]
        public string SubTypesLibrary { get; set; }

        /// <summary>
        /// Nothing here keeps SubTypesLocalizationKeys the same length as SubTypes, or ties either
        /// of them to SubTypesLibrary.
        /// </summary>
        [DefaultSerialization("SubTypesLocalizationKeys")]
        public string[] SubTypesLocalizationKeys { get; set; }
    }
}
