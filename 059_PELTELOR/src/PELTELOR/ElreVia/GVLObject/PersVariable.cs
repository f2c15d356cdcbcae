/*
 * Holds one persistent variable's declaration data in plain fields, each tagged with a storage key
 * and version, and exposes them through getters and setters that do no checking. Attribute values
 * take their own route: callers edit the AttributesValue list, and the private attrToSave property
 * turns it into an array and back for storage.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.GVLObject
{
    [TypeGuid("{ED461AC2-3299-4262-8283-899C520663A6}")]
    [StorageVersion("3.4.4.20")]
    public class PersVariable : GenericObject2
    {
        [StorageVersion("3.4.4.20")]
        [DefaultDuplication]
        [DefaultSerialization("sourcepos")]
        private string _sourcePosition;

        /// <summary>
        /// This field's StorageDefaultValue and the constructor both use 1, so a change to one
        /// needs the same change in the other.
        /// </summary>
        [StorageVersion("3.5.5.0")]
        [StorageDefaultValue((short)1)]
        [DefaultDuplication]
        [DefaultSerialization("sourceposoffset")]
        private short _sourcePositionOffset;

        [StorageVersion("3.4.4.20")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        [DefaultSerialization("attributes")]
        private string[] _attributes;

        [StorageVersion("3.4.4.20")]
        [DefaultDuplication]
        [DefaultSerialization("init")]
        private string _initial;

        [StorageVersion("3.4.4.20")]
        [DefaultDuplication]
        [DefaultSerialization("name")]
        private string _name;

        [StorageVersion("3.4.4.20")]
        [DefaultDuplication]
        [DefaultSerialization("type")]
        private string _type;

        [StorageVersion("3.4.4.20")]
        [DefaultDuplication]
        [DefaultSerialization("addr")]
        private string _address;

        [StorageVersion("3.4.4.20")]
        [DefaultDuplication]
        [DefaultSerialization("comment")]
        private string _comment;

        [StorageVersion("3.4.4.20")]
        [DefaultDuplication]
        [DefaultSerialization("typeUserdef")]
        private string _typeUserdef;

        [StorageVersion("3.4.4.20")]
        [DefaultDuplication]
        [DefaultSerialization("TypeSize")]
        private int _typesize;

        [StorageVersion("3.4.4.20")]
        [DefaultDuplication]
        [DefaultSerialization("TypeCRC")]
        private UInt32 _typeCRC;

        /// <summary>
        /// The constructor does not set this field; an unset bool is already false, which matches
        /// its StorageDefaultValue.
        /// </summary>
        [StorageVersion("3.4.4.30-3.4.999.999;3.5.1.0")]
        [StorageDefaultValue(false)]
        [DefaultDuplication]
        [DefaultSerialization("DummyVar")]
        private bool _bDummyVar;

        /// <summary>
        /// This field and _compiledTypeSize both use -1 as their StorageDefaultValue and as their
        /// value in the constructor. Int fields without such a default, such as _typesize, start at
        /// 0.
        /// </summary>
        [StorageVersion("3.4.5.61-3.4.999.999;3.5.4.0")]
        [StorageDefaultValue(-1)]
        [DefaultDuplication]
        [DefaultSerialization("GapBefore")]
        private int _gapBefore;

        [StorageVersion("3.4.5.61-3.4.999.999;3.5.4.0")]
        [StorageDefaultValue(-1)]
        [DefaultDuplication]
        [DefaultSerialization("CompiledTypeSize")]
        private int _compiledTypeSize;

        /// <summary>
        /// The getter returns a new array copied from _attributesValue, so edits to that array do
        /// not reach the list. The setter appends instead of replacing: assigning ["a"] to a list
        /// that holds ["b"] leaves ["b", "a"]. A null array makes AddRange throw
        /// ArgumentNullException.
        /// </summary>
        [StorageVersion("3.4.4.20")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        [DefaultSerialization("attvalue")]
        private string[] attrToSave
        {
            get
            {
                return _attributesValue.ToArray();
            }
            set
            {
                _attributesValue.AddRange(value);
            }
        }
        /// <summary>
        /// Starts as an empty list so attrToSave can read or append before any caller has assigned
        /// a list.
        /// </summary>
        private List<string> _attributesValue = new List<string>();


        /// <summary>
        /// Sets only the three fields whose declared storage default is not the type's zero value,
        /// so a new object matches those defaults.
        /// </summary>
        public PersVariable()
        {
            _gapBefore = -1;
            _compiledTypeSize = -1;
            _sourcePositionOffset = 1;
        }

        public string SourcePosition
        {
            get { return _sourcePosition; }
            set { _sourcePosition = value; }
        }

        public short SourcePositionOffset
        {
            get { return _sourcePositionOffset; }
            set { _sourcePositionOffset = value; }
        }

        public int GapBefore
        {
            get { return _gapBefore; }
            set { _gapBefore = value; }
        }

        public int CompiledTypeSize
        {
            get { return _compiledTypeSize; }
            set { _compiledTypeSize = value; }
        }

        /// <summary>
        /// This array is separate from AttributesValue and is stored under its own key. Nothing
        /// here keeps the two in line.
        /// </summary>
        public string[] Attributes
        {
            get { return _attributes; }
            set { _attributes = value; }
        }

        /// <summary>
        /// Returns the live list, not a copy. The setter swaps in a different list, and attrToSave
        /// then reads and appends to that one; entries left in the old list are no longer seen.
        /// </summary>
        public List<string> AttributesValue
        {
            get { return _attributesValue; }
            set { _attributesValue = value; }
        }

        public string Initial
        {
            get { return _initial; }
            set { _initial = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string Type
        {
            get { return _type; }
            set { _type = value; }
        }

        public string Address
        {
            get { return _address; }
            set { _address = value; }
        }

        public string Comment
        {
            get { return _comment; }
            set { _comment = value; }
        }

        public string TypeUserdef
        {
            get { return _typeUserdef; }
            set { _typeUserdef = value; }
        }

        public int TypeSize
        {
            get { return _typesize; }
            set { _typesize = value; }
        }

        public UInt32 TypeCRC
        {
            get { return _typeCRC; }
            set { _typeCRC = value; }
        }

        public bool DummyVar
        {
            get { return _bDummyVar; }
            set { _bDummyVar = value; }
        }
    }
}
