using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.MethodObject;

namespace PELTELOR.ElreVia.PropertyObject {
	/// <summary>
	/// What the get and set accessors of a property share: they are methods under a property,
	/// named after it in the language model ("__getP", "__setP" for a property P).
	/// </summary>
	public abstract class AbstractPropertyAccessorObject : AbstractMethodObject {
		[DefaultSerialization("IsGetAccessor")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		protected bool _bGet;

		public bool IsGetAccessor {
			get { return _bGet; }
			set { _bGet = value; }
		}

		public abstract IImplementationObject Implementation { get; set; }

		/// <summary>
		/// The factory that creates accessors of this kind.
		/// </summary>
		public abstract IObjectFactory ObjectFactory { get; }

		/// <summary>
		/// The body of the accessor method in the language model; null when there is none.
		/// </summary>
		public abstract string GetLanguageModelImplementation();

		/// <summary>
		/// The declaration of the accessor method: a get accessor returns the property's type, a
		/// set accessor takes the new value as an input of the property's name. Null while the
		/// accessor is not under a property.
		/// </summary>
		public virtual string GetLanguageModelInterfaceRaw() {
			PropertyObject propObj = GetPropertyObject();
			if (propObj == null)
				return null;

			string keyWordAttachment;
			ICompiledType propertyType = propObj.GetTypeDefinition(out keyWordAttachment);
			string stType = propertyType == null ? "INT" : propertyType.ToString();
			string stSnippet = ((ILanguageModelSnippetProvider)Interface).GetDeclarationSnippet();
			if (_bGet)
				return String.Format("METHOD {0} {1} : {2}\r\nVAR\r\nEND_VAR\r\n{3}", keyWordAttachment, GetLanguageModelName(), stType, stSnippet);
			return String.Format("METHOD {0} {1}\r\nVAR_INPUT\r\n\t{2} : {3};\r\nEND_VAR\r\n{4}", keyWordAttachment, GetLanguageModelName(), propObj.MetaObject.Name, stType, stSnippet);
		}

		/// <summary>
		/// "__get" or "__set" and the name of the property.
		/// </summary>
		public string GetLanguageModelName() {
			string stProperty = string.Empty;
			if (_metaObject != null && _metaObject.ParentObjectGuid != Guid.Empty) {
				IMetaObjectStub mosProperty = APEnvironment.ObjectMgr.GetMetaObjectStub(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid);
				if (mosProperty != null)
					stProperty = mosProperty.Name;
			}
			return (_bGet ? "__get" : "__set") + stProperty;
		}

		/// <summary>
		/// Binds a new implementation to this accessor.
		/// </summary>
		protected void UpdateImplementation() {
			if (Implementation != null)
				Implementation.OwnerObject = this;
		}

		protected override void AttachEmbeddedObjects() {
			base.AttachEmbeddedObjects();
			UpdateImplementation();
		}

		/// <summary>
		/// An accessor lives under a property.
		/// </summary>
		public override bool AcceptsParentObject(IObject parentObject) {
			return parentObject is IPropertyObject;
		}

		private PropertyObject GetPropertyObject() {
			if (_metaObject == null || _metaObject.ParentObjectGuid == Guid.Empty)
				return null;
			IMetaObject metaProperty = APEnvironment.ObjectMgr.GetObjectToRead(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid);
			return metaProperty == null ? null : metaProperty.Object as PropertyObject;
		}
	}
}
