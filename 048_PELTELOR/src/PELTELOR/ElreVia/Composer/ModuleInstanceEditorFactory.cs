/*
 * Creates module instance editors and supplies icons for module instance objects in views. Each
 * icon comes from the instance's module metadata, or from default icons made once from the bundled
 * Module.ico. Create returns an unbound editor, so the caller must call SetObject and then Reload
 * on it.
 */
using System;
using System.Drawing;

using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Composer
{
	[TypeGuid("{0D760C52-6E66-49d8-8E40-9079B3ED962B}")]
	public class ModuleInstanceEditorFactory : IModelessEditorViewFactory, IEditorViewFactory, IHasDynamicIcons
	{
		private Icon m_icoDef16;
		private Icon m_icoDef32;
		
		public ModuleInstanceEditorFactory()
		{
			// The base icon is loaded once, and its 16 and 32 pixel copies are reused as defaults
			// for every object.
			Icon icoBase = Composer.MiscHelpers.LoadIcon("Module.ico");
			
			m_icoDef16 = new Icon(icoBase, 16, 16);
			m_icoDef32 = new Icon(icoBase, 32, 32);
			
			if (m_icoDef16 == null || m_icoDef32 == null) { // courtesy
				throw new ArgumentException("Icon not found");
			}
		}
		
		public IEditorView Create()
		{
			return new ModuleInstanceEditor();
		}
		
		public Icon LargeIcon { get { return m_icoDef32; } }
		public Icon SmallIcon { get { return m_icoDef16; } }
		
		public Icon GetSmallIcon(IMetaObjectStub mos) {
			IModule bf = GetMetaData(mos);
			return (bf != null) ? bf.MetaData.SmallIcon : m_icoDef16;
		}
		
		public Icon GetLargeIcon(IMetaObjectStub mos) {
			IModule bf = GetMetaData(mos);
			return (bf != null) ? bf.MetaData.LargeIcon : m_icoDef32;
		}
		
		/// <summary>
		/// Resolves the stub to its module instance and returns the module behind it. Callers fall
		/// back to a default icon when that module is null.
		/// </summary>
		private static IModule GetMetaData(IMetaObjectStub mos) {
		    var moInst = OH.Resolve<IModuleInstanceObject>(mos);
		    return moInst.MetaData;
		}
		
		public string Description { get { return Strings.Ed_ModuleInst_Factory_Desc; } }
		public string Name { get { return Strings.Ed_ModuleInst_Factory_Name; } }
		
		/// <summary>
		/// Only the main object type is checked, and the embedded types are ignored.
		/// </summary>
		public bool AcceptsObjectType(Type objectItfType, Type[] embeddedObjectItfTypes)
		{
			return typeof(IModuleInstanceObject).IsAssignableFrom(objectItfType);
		}
	}
}
