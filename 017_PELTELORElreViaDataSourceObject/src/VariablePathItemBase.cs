#region Using directives

using System;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using IEC = PELTELOR.ElreVia.Core.LanguageModel;
using System.Diagnostics;

#endregion Using directives

namespace PELTELOR.ElreVia.DataSourceObject
{
    /// <summary>
    /// Basisklasse für alle Knoten im Symbolbaum, die eine Variable repräsentieren
    /// </summary>
    public abstract class VariablePathItemBase : SymbolPathItem, IVariableDataSourceItem, ICompilerelevantUpdateable
    {

        ///<summary>
        ///AccessRight
        ///<para>_lastSerializableVersion = 3.3.0.0</para>
        ///</summary>
        ///<exlude/>
        [DefaultSerializationAttribute("AccessRight")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplicationAttribute (DuplicationMethod.Content)]
        protected DataSourceAccessRights _accessRight;

        ///<summary>
        ///TypeClass
        ///<para>_lastSerializableVersion = 3.3.0.0</para>
        ///</summary>
        ///<exlude/>
        [DefaultSerializationAttribute("TypeClass")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplicationAttribute (DuplicationMethod.Content)]
        protected TypeClass _tc;

        ///<summary>
        ///AddrInfo
        ///<para>_lastSerializableVersion = 3.3.0.0</para>
        ///</summary>
        ///<exlude/>
        [DefaultSerializationAttribute("AddrInfo")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplicationAttribute(DuplicationMethod.Content)]
        protected SerializableAddressInfo _addrInfo;

        ///<summary>
        ///Type
        ///<para>_lastSerializableVersion = 3.3.0.0</para>
        ///</summary>
        ///<exlude/>
        [DefaultSerializationAttribute("Type")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplicationAttribute (DuplicationMethod.Content)]
        protected string _stType;

        ///<summary>
        ///BaseType
        ///<para>_lastSerializableVersion = 3.3.0.0</para>
        ///</summary>
        ///<exlude/>
        [DefaultSerializationAttribute("BaseType")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplicationAttribute(DuplicationMethod.Content)]
        protected string _stBaseType;

        ///<exlude/>
        protected VariablePathItemBase() : base() { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="name">Name des Knotens</param>
        /// <param name="qualifiedName">Voller Name des Knotens</param>
        protected VariablePathItemBase(string name, string qualifiedName) : base(name, qualifiedName, Guid.Empty)
        { }

        /// <summary>
        /// Bestimmt abhängig von der Version des Compilers den Variablentyp als String
        /// </summary>
        /// <param name="walkInfo">Die Walkinfos</param>
        /// <param name="optSignature">Das übergeordnete Signature-Objekt bzw. null, wenn es nicht vorhanden ist</param>
        /// <param name="variable">Die Variabledeclaration</param>
        protected virtual void DeriveTypeInformation(WalkCompileContextInfo walkInfo, ISignature optSignature, IVariable variable)
        {
            Debug.Assert(variable != null, "variable != null");
            Debug.Assert(variable.Type != null, "variable.Type != null");
            // _stType uses the new type derivation only from compiler version 3.4.1 on, otherwise
            // the plain type string.
            _stType = DeriveType(walkInfo, variable.Type);
            _tc = variable.Type.Class;
            _stBaseType = SymbolTypeItem.GetTypeVariableName(variable.CompiledType, optSignature, variable, walkInfo);
        }

        /// <summary>
        /// Bestimmt abhängig von der Version des Compilers den Variablentyp als String
        /// </summary>
        /// <param name="walkInfo">Die Walkinfos</param>
        /// <param name="type">Datentyp</param>
        protected static string DeriveType(WalkCompileContextInfo walkInfo, IType type)
        {
            Debug.Assert(walkInfo != null);
            Debug.Assert(type != null);

            // The compiler version chosen decides the format of the stored type string, so items
            // created under different versions can hold different strings for the same type.
            if (CompilerVersions.GE_V34_1)
            {
                var typedeclhelp = new TypeDeriver(walkInfo);
                return typedeclhelp.DeriveType(type);
            }

            // Prior to 3.4.1.0, the type was just used as string
            return type.ToString();
        }


        /// <exclude/>
        public override string ChildVariableName { get { return Name; } set { } }

        /// <exclude/>
        public override string HtmlDocumentation
        {
            get
            {
                StringBuilder sbHtml = new StringBuilder();
                sbHtml.Append("<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.0 Transitional//EN\">");
                sbHtml.Append("<HTML>");
                sbHtml.Append("<BODY FONT=\"Tahoma\">");
                sbHtml.Append(QualifiedName);
                sbHtml.Append("</BODY>");
                sbHtml.Append("</HTML>");
                return sbHtml.ToString();
            }
        }

        /// <exclude />
        public override string Type
        {
            get
            {
                return _stType;
            }
        }

        public TypeClass TypeClass
        {
            get { return _tc; }
        }

        public IAddressInfo AddressInfo
        {
            get { return _addrInfo; }
            set
            {
                // Only address infos the factory can convert are accepted; the stored value is the
                // factory's serializable form, not the passed object.
                if (SerializableAddressInfoFactory.Singleton.CanCreate(value))
                {
                    _addrInfo = SerializableAddressInfoFactory.Singleton.Create(value);
                }
                else
                {
                    // Unsupported address info types are rejected with an exception rather than
                    // being stored.
                    throw new ArgumentException("AddressInfo");
                }
            }
        }

        public virtual DataSourceAccessRights AccessRight
        {
            get { return _accessRight; }
            set { _accessRight = value; }
        }

        public string BaseType
        {
            get { return _stBaseType; }
            set {_stBaseType = value; }
        }

        /// <exclude/>
        internal void SetTypes(string stType, string stBaseType)
        {
            _stType = stType;
            _stBaseType = stBaseType;
        }
        /// <exclude/>
        protected override void DuplicateBase(DataSourceItemBase duplicate)
        {
            // The base copy runs first, then the variable-specific fields are set on the same
            // duplicate.
            base.DuplicateBase(duplicate);

            VariablePathItemBase item = duplicate as VariablePathItemBase;
            Debug.Assert(item != null, "item != null");
            item._accessRight = _accessRight;
            item._stType = _stType;
            item._tc = _tc;
            item._stBaseType = _stBaseType;
            // The address info is cloned so that the duplicate and the original do not share one
            // object; a null _addrInfo throws here.
            item._addrInfo = (SerializableAddressInfo)_addrInfo.Clone();
        }

        #region UpdateInterface

        /// <summary>
        /// Updates the content of the given instance with data from another instance that is equal
        /// but compiled after user modification.
        /// </summary>
        /// <param name="itemWithNewData">The other instance</param>
        public void Update(IDataSourceItem itemWithNewData)
        {
            VariablePathItemBase item = itemWithNewData as VariablePathItemBase;
            Debug.Assert(item != null, "other != null");

            // Only the address information is taken over; the type, access right and base type
            // remain as they were. Passing through the setter applies its conversion and its
            // exception.
            AddressInfo = item.AddressInfo;
        }

        #endregion UpdateInterface
    }
}
