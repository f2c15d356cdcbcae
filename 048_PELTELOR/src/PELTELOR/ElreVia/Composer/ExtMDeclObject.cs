using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Composer
{
	/// <summary>
	/// The declaration of an extension module: its text (MODULE ... with its sections), edited by
	/// the extension module declaration editor. It lies at the top or below a folder and has no
	/// children.
	/// </summary>
	[TypeGuid("{6B0E3F6C-5D3A-4E58-9C1B-2F7A4D8E1C53}"), StorageVersion("3.5.0.0")]
	class ExtMDeclObject : SimpleBaseObject, IExtensionModuleDeclObject, IDeclText
	{
		[DefaultSerialization("Text"), StorageVersion("3.5.0.0")]
		private string m_stText = "";

		public ExtMDeclObject()
			: base(typeof(IObject), new Type[0], OH.TypeGuid<ExtMDeclObject>())
		{
		}

		public override bool AcceptsParentObject(IObject parentObj)
		{
			return true;
		}

		public IDeclText DeclText
		{
			get { return this; }
		}

		string IDeclText.Text
		{
			get { return m_stText; }
			set { m_stText = value ?? ""; }
		}

		public bool CanRename
		{
			get { return true; }
		}

		public bool CheckName(string stName)
		{
			return CompileInfo.IsIECIdent(stName);
		}

		public void HandleRenamed()
		{
		}
	}
}
