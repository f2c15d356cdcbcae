using System;
using System.Diagnostics;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Core.LanguageModel;

using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.PropertyObject
{
	[TypeGuid("{792f2eb6-721e-4e64-ba20-bc98351056db}")]
	[StorageVersion( "3.3.0.0" )]	// Property Implementation, first version to support properties
	public class PropertyAccessorObject : AbstractPropertyAccessorObject, IPropertyAccessorObject
	{
		/// <summary>
		/// Backing store for Implementation; it is only written through the property setter, so
		/// UpdateImplementation sees every change.
		/// </summary>
		private IImplementationObject _implementation;

		[DefaultSerialization("Implementation")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		public override IImplementationObject Implementation
		{
			get
			{
				return _implementation;
			}

			set
			{
				_implementation = value;

				// Runs after each assignment, including a null one.
				UpdateImplementation();
			}
		}

		public override IEmbeddedObject[] EmbeddedObjects
		{
			get
			{
				return new IEmbeddedObject[] { Interface, Implementation };
			}
		}

		new public static Guid TypeGuid
		{
			get
			{
				return ((TypeGuidAttribute)(typeof(PropertyAccessorObject).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0])).Guid;
			}
		}

		public override string GetLanguageModelImplementation()
		{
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

			// implementation code from derived types
			string methodCode = ((ILanguageModelSnippetProvider)Implementation).GetImplementationSnippet();
			bool writeAccess = false;
			string watchVarStmt = propObj.GetWatchVariable(out writeAccess);

			string watchVarAccess = string.Empty;
			if (watchVarStmt != null)
			{
				// With watch variable W and property P this yields "W := P;\r\n".
				watchVarAccess = watchVarAccess
					+ watchVarStmt + " := " + iMetaProperty.Name + ";\r\n";
			}

			// is it a get or set accessor?
			if (IsGetAccessor)
			{
				methodCode += "{implicit on}\r\n";
				if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 1, 0))
				{
					methodCode += "{returnlabelposition}\r\n";
				}
				methodCode += "{p 0}";
				methodCode += watchVarAccess;
				string keyWordAttachment;
				// Reference-typed properties are returned with REF= so the result refers to the
				// property variable; other types copy the value with :=, e.g. "Name := P".
				if (propObj.GetTypeDefinition(out keyWordAttachment) != null
					&& propObj.GetTypeDefinition(out keyWordAttachment).Class == TypeClass.Reference)
				{
					methodCode += GetLanguageModelName() + " REF= "
						+ iMetaProperty.Name;
				}
				else
				{
					methodCode += GetLanguageModelName() + " := "
						+ iMetaProperty.Name;
				}
				methodCode += ";\r\n{implicit off}\r\n";
			}
			else if (watchVarStmt != null)
			{
				string prefix = "{implicit on}\r\n";
				prefix += watchVarAccess;
				prefix += "{implicit off}\r\n";
				methodCode = methodCode.Insert(0, prefix);
			}

			return methodCode;
		}

		public override PELTELOR.ElreVia.Core.Objects.IObjectFactory ObjectFactory
		{
			get
			{
				Guid factoryTypeGuid = TypeGuidAttribute.FromType(_bGet ? typeof(GetAccessorFactory)
					: typeof(SetAccessorFactory)).Guid;
				return APEnvironment.ObjectMgr.ObjectFactoryManager.GetFactory(factoryTypeGuid);
			}
		}
	}
}
