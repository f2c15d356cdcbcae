// Stand-in for the platform's CFC object plug-in: a parameter of an element (an input given as a
// value instead of a connection), with its origin and the attributes of its declaration.
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CFCObject
{
    [TypeGuid("{16471219-97ce-4580-8682-e60492a6d970}")]
    [StorageVersion("3.3.0.0")]
    public class CFCParameter : CFCItem, ICFCParameter2
    {
        [DefaultSerialization("Identifier")]
        [StorageVersion("3.3.0.0")]
        private string _stIdentifier;

        [DefaultSerialization("Value")]
        [StorageVersion("3.3.0.0")]
        private string _stValue;

        [DefaultSerialization("InitialValue")]
        [StorageVersion("3.3.0.0")]
        private string _stInitialValue;

        [DefaultSerialization("Instance")]
        [StorageVersion("3.3.0.0")]
        private string _stInstance;

        [DefaultSerialization("Origin")]
        [StorageVersion("3.3.0.0")]
        private ParameterOrigin _origin;

        [DefaultSerialization("Description")]
        [StorageVersion("3.3.0.0")]
        private object _description;

        [DefaultSerialization("Unit")]
        [StorageVersion("3.3.0.0")]
        private string _stUnit;

        [DefaultSerialization("Min")]
        [StorageVersion("3.3.0.0")]
        private string _stMin;

        [DefaultSerialization("Max")]
        [StorageVersion("3.3.0.0")]
        private string _stMax;

        [DefaultSerialization("Category")]
        [StorageVersion("3.3.0.0")]
        private string _stCategory;

        public string Identifier { get { return _stIdentifier; } set { _stIdentifier = value; } }

        public string Value { get { return _stValue; } set { _stValue = value; } }

        public string InitialValue { get { return _stInitialValue; } set { _stInitialValue = value; } }

        public string Instance { get { return _stInstance; } set { _stInstance = value; } }

        public ParameterOrigin Origin { get { return _origin; } set { _origin = value; } }

        public object Description { get { return _description; } set { _description = value; } }

        public string Unit { get { return _stUnit; } set { _stUnit = value; } }

        public string Min { get { return _stMin; } set { _stMin = value; } }

        public string Max { get { return _stMax; } set { _stMax = value; } }

        public string Category { get { return _stCategory; } set { _stCategory = value; } }

        /// <summary>The type as the language model gives it; not stored (the declaration has it).</summary>
        public IType Type { get; set; }

        public override void Accept(AbstractCFCItemVisitor visitor)
        {
            visitor.DoAction(this);
        }
    }
}
