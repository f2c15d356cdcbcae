/*
 * Represents a property accessor declared inside an interface, which carries a signature but no
 * body. It reports no implementation, exposes only Interface as an embedded object, and for a get
 * accessor builds a METHOD declaration whose return type comes from the parent property object
 * found through the object manager. Set accessors use the base declaration, and _bGet selects
 * which interface accessor factory is returned.
 */
using System;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Core.LanguageModel;

using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.PropertyObject
{
	[TypeGuid("{28747452-a93d-4b34-8d05-d2c6018edd7d}")]
	[StorageVersion("3.3.0.0")]	// Property Implementation, first version to support properties
	public class InterfacePropertyAccessorObject : AbstractPropertyAccessorObject, IInterfacePropertyAccessorObject
	{
		/// <summary>
		/// Interface accessors have no body: the getter returns null and assignments are ignored.
		/// </summary>
		public override PELTELOR.ElreVia.ImplementationObject.IImplementationObject Implementation
		{
			get
			{
				return null;
			}

			set { }
		}

		public override string GetLanguageModelImplementation()
		{
			return null;
		}

		public override IEmbeddedObject[] EmbeddedObjects
		{
			get
			{
				// Only the declaration part is embedded, because there is no implementation
				// object.
				return new IEmbeddedObject[] { Interface };
			}
		}

		new public static Guid TypeGuid
		{
			get
			{
				// Reads the GUID from this class's own TypeGuid attribute; indexing [0] depends on
				// that attribute being present on the class.
				return ((TypeGuidAttribute)(typeof(InterfacePropertyAccessorObject).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0])).Guid;
			}
		}

		public override string GetLanguageModelInterfaceRaw()
		{
			// Without a meta object or a parent GUID there is no property to take the type from,
			// so no declaration is produced.
			if (_metaObject == null)
				return null;
			if (_metaObject.ParentObjectGuid == Guid.Empty)
				return null;

			IMetaObject iMetaProperty = APEnvironment.ObjectMgr.GetObjectToRead(_metaObject.ProjectHandle,
				_metaObject.ParentObjectGuid);

			System.Diagnostics.Debug.Assert(iMetaProperty != null);

			PropertyObject propObj = iMetaProperty.Object as PropertyObject;
			if (propObj == null)
				return null;

			string keyWordAttachment = string.Empty;
			ICompiledType propertyType = propObj.GetTypeDefinition(out keyWordAttachment);
			// A property with no resolvable type falls back to "INT"; a reference type is
			// rewritten from its base type, e.g. a base type printing as X gives "REFERENCE TO X".
			string retType = propertyType == null ? "INT" : propertyType.ToString();

			if (propertyType != null && propertyType.Class == TypeClass.Reference)
			{
				retType = "REFERENCE TO " + propertyType.BaseType.ToString();
			}

			// this method only has to provide method signature
			if (IsGetAccessor)
			{
				// Placeholders: {3} keyword attachment right after METHOD, {0} accessor name, {1}
				// return type, {2} the interface's declaration snippet.
				return String.Format
					(@"
				METHOD {3} {0} : {1}
				VAR
				END_VAR
				{2}
				", GetLanguageModelName(), retType, ((ILanguageModelSnippetProvider)Interface).GetDeclarationSnippet(), keyWordAttachment);
			}

			// Set accessors take their declaration from the base class unchanged.
			return base.GetLanguageModelInterfaceRaw();
		}

		public override PELTELOR.ElreVia.Core.Objects.IObjectFactory ObjectFactory
		{
			get
			{
				Guid factoryTypeGuid = TypeGuidAttribute.FromType(_bGet ? typeof(InterfaceGetAccessorFactory)
					: typeof(InterfaceSetAccessorFactory)).Guid;
				return APEnvironment.ObjectMgr.ObjectFactoryManager.GetFactory(factoryTypeGuid);
			}
		}
	}
}
