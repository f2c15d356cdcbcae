using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.MethodObject;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.PropertyObject {
	/// <summary>
	/// A property of a function block, program, GVL or interface: its declaration
	/// ("PROPERTY P : INT") and, as children, its get and set accessors.
	/// </summary>
	[TypeGuid("{5a3b8626-d3e9-4f37-98b5-66420063d91e}")]
	[StorageVersion("3.3.0.0")]
	public class PropertyObject : GenericObject2, IInterfacePropertyObject {
		private static readonly Guid GUID_POUNAMESPACE = new Guid("{E5B60C93-5445-4e40-ADA9-CD9C005549B4}");

		[DefaultSerialization("Interface")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private IVarDeclObject _interface;

		private IMetaObject _metaObject;

		private readonly IUniqueIdGenerator _idGen = new LocalUniqueIdGenerator();

		public PropertyObject() {
			_interface = APEnvironment.CreateVarDeclObject();
			_interface.OwnerObject = this;
		}

		/// <summary>
		/// Properties share the POU namespace of the language model.
		/// </summary>
		public static Guid NamespaceGuid {
			get { return GUID_POUNAMESPACE; }
		}

		public static bool CheckIdentifier(string stName) {
			return AbstractMethodObject.CheckIdentifier(stName);
		}

		public IVarDeclObject Interface {
			get { return _interface; }
		}

		[DefaultSerialization("UniqueIdGenerator")]
		[StorageVersion("3.3.0.0")]
		private string UniqueIdGeneratorState {
			get { return _idGen.StoreToString(); }
			set { _idGen.RestoreFromString(value); }
		}

		/// <summary>
		/// The type the declaration gives the property, read by the language model's parser, and
		/// its access keyword (PUBLIC, PRIVATE, PROTECTED, INTERNAL or empty). Null when the
		/// declaration does not parse.
		/// </summary>
		public ICompiledType GetTypeDefinition(out string keyWordAttachment) {
			keyWordAttachment = string.Empty;
			ISignature signature = ParseDeclaration();
			if (signature == null)
				return null;
			if (signature.GetFlag(SignatureFlag.Public))
				keyWordAttachment = "PUBLIC";
			else if (signature.GetFlag(SignatureFlag.Private))
				keyWordAttachment = "PRIVATE";
			else if (signature.GetFlag(SignatureFlag.Protected))
				keyWordAttachment = "PROTECTED";
			else if (signature.GetFlag(SignatureFlag.Internal))
				keyWordAttachment = "INTERNAL";
			if (signature.Outputs == null || signature.Outputs.Length == 0 || signature.Outputs[0] == null)
				return null;
			return signature.Outputs[0].CompiledType;
		}

		/// <summary>
		/// A property declared with {attribute 'monitoring' := 'variable'} copies its value into a
		/// watch variable named after it; the result is that variable, or null without the
		/// attribute. The watch variable is only written, never read back into the property.
		/// </summary>
		public string GetWatchVariable(out bool writeAccess) {
			writeAccess = false;
			ISignature signature = ParseDeclaration();
			if (signature == null || _metaObject == null || !signature.HasAttribute(CompileAttributes.ATTRIBUTE_MONITORING)
				|| signature.GetAttributeValue(CompileAttributes.ATTRIBUTE_MONITORING) != CompileAttributes.ATTRIBUTEVALUE_VARIABLE)
				return null;
			writeAccess = true;
			return "__watch" + _metaObject.Name;
		}

		private ISignature ParseDeclaration() {
			ITextVarDeclObject textInterface = _interface as ITextVarDeclObject;
			ILanguageModelManager21 languageModelMgr = APEnvironment.LanguageModelMgr as ILanguageModelManager21;
			if (textInterface == null || languageModelMgr == null)
				return null;
			IScanner scanner = languageModelMgr.CreateScanner(textInterface.TextDocument.Text, false, false, false, false);
			IParser3 parser = scanner == null ? null : languageModelMgr.CreateParser(scanner) as IParser3;
			return parser == null ? null : parser.ParseInterface();
		}

		public override void AfterDeserialize() {
			base.AfterDeserialize();
			if (_interface != null)
				_interface.OwnerObject = this;
		}

		public override void AfterClone() {
			base.AfterClone();
			if (_interface != null)
				_interface.OwnerObject = this;
		}

		#region IObject

		public IMetaObject MetaObject {
			get { return _metaObject; }
			set { _metaObject = value; }
		}

		public IEmbeddedObject[] EmbeddedObjects {
			get { return new IEmbeddedObject[] { _interface }; }
		}

		public Guid Namespace {
			get { return NamespaceGuid; }
		}

		public IUniqueIdGenerator UniqueIdGenerator {
			get { return _idGen; }
		}

		public bool CanRename {
			get { return true; }
		}

		public bool CheckName(string stName) {
			return CheckIdentifier(stName);
		}

		/// <summary>
		/// A property already in a project stays valid when the extended programming features are
		/// turned off.
		/// </summary>
		public bool AcceptsParentObject(IObject parentObject) {
			return Common.AcceptsParentObject(parentObject, GetType(), _metaObject != null);
		}

		public bool AcceptsChildObject(Type childObjectType) {
			return Common.AcceptsChildObject(childObjectType);
		}

		public int CheckRelationships(IObject parentObject, IObject[] childObjects) {
			return Common.CheckRelationships(parentObject, childObjects, GetType());
		}

		public void HandleRenamed() {
			if (_interface != null)
				_interface.HandleRenamed();
		}

		public string GetContentString(ref long nPosition, ref int nLength, bool bWord) {
			return null;
		}

		public string GetPositionText(long nPosition) {
			return null;
		}

		#endregion
	}
}
