/*
 * Object kinds for the object manager tests. TestObject carries one field of each shape that must
 * survive serialization: a number, a list, an enum, a nested GenericObject2 and a dictionary, each
 * marked with DefaultSerialization under its own name. Its IObject members are minimal; only
 * AcceptsParentObject limits where an object may be placed, and TopLevelObject and TestFolder
 * narrow it further.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace Tests.P078
{
    public enum Colour { Red, Green, Blue }

    /// <summary>A nested value of TestObject.</summary>
    public class TestPart : GenericObject2
    {
        [DefaultSerialization("Label")]
        public string Label;
    }

    /// <summary>An object kind of the kind the parts have: its values serialize by [DefaultSerialization].</summary>
    public class TestObject : GenericObject2, IObject
    {
        [DefaultSerialization("Value")]
        public int Value;

        [DefaultSerialization("Items")]
        public List<string> Items = new List<string>();

        [DefaultSerialization("Colour")]
        public Colour Colour;

        [DefaultSerialization("Part")]
        public TestPart Part = new TestPart();

        [DefaultSerialization("Scores")]
        public Dictionary<string, int> Scores = new Dictionary<string, int>();

        /// <summary>
        /// Serialized like the others, but marked for duplication by reference.
        /// </summary>
        [DefaultSerialization("Shared"), DefaultDuplication(DuplicationMethod.Reference)]
        public TestPart Shared;

        /// <summary>
        /// Virtual so that TestFolder can return Guid.Empty.
        /// </summary>
        public virtual Guid Namespace { get { return TestObject.NamespaceGuid; } }

        public static readonly Guid NamespaceGuid = new Guid("{0B6B7E55-3D31-4E57-9B7A-1A1D2C3B4A50}");

        public IMetaObject MetaObject { get; set; }
        public IEmbeddedObject[] EmbeddedObjects { get { return null; } }
        public IUniqueIdGenerator UniqueIdGenerator { get { return null; } }
        public bool CanRename { get { return true; } }
        /// <summary>
        /// Any non-empty name is accepted.
        /// </summary>
        public bool CheckName(string stName) { return !string.IsNullOrEmpty(stName); }
        public void HandleRenamed() { }
        /// <summary>
        /// Every parent except a TestFolder is accepted, including null for the root.
        /// </summary>
        public virtual bool AcceptsParentObject(IObject parentObject) { return !(parentObject is TestFolder); }
        public bool AcceptsChildObject(Type childObjectType) { return true; }
        public int CheckRelationships(IObject parentObject, IObject[] childObjects) { return 0; }
        public string GetContentString(ref long nPosition, ref int nLength, bool bWord) { return null; }
        public string GetPositionText(long nPosition) { return null; }
    }

    /// <summary>An object that stands only at the top level.</summary>
    public class TopLevelObject : TestObject
    {
        /// <summary>
        /// Only null is accepted, so the object can stand only at the root; adding it below a
        /// parent throws AddObjectConstraintException.
        /// </summary>
        public override bool AcceptsParentObject(IObject parentObject) { return parentObject == null; }
    }

    /// <summary>A folder of a structured view, as the navigators make them.</summary>
    public class TestFolder : TopLevelObject, IFolderObject
    {
        /// <summary>
        /// The view Guid lives in a serialized field and the interface property maps onto it, so a
        /// folder keeps its view through a save.
        /// </summary>
        [DefaultSerialization("StructuredViewGuid")]
        public Guid StructuredViewGuidValue;

        public Guid StructuredViewGuid { get { return StructuredViewGuidValue; } set { StructuredViewGuidValue = value; } }

        /// <summary>
        /// Returns Guid.Empty instead of the namespace that TestObject reports.
        /// </summary>
        public override Guid Namespace { get { return Guid.Empty; } }
    }
}
