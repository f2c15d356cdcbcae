/*
 * Declares a delegate that supplies an extension declaration object, with a flag asking for a
 * modifiable one. It also declares a tree node identified by project handle and object guid, and a
 * tab editor that reloads through such a delegate and handles deletion and selection.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;

using PELTELOR.ElreVia.Core.Components;
using static PELTELOR.ElreVia.Core.SystemInstances;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Composer
{
	delegate IExtensionModuleDeclObject GetExtMDeclObj(bool bToModify);
	
	interface IExtDeclNode : ITreeTableNode
	{
		int ProjectHandle { get; }
		Guid ObjectGuid { get; }
	}
	
	interface IExtMDeclTabEditor
	{
		void Reload(GetExtMDeclObj getObj, ExtDeclData ed, IMetaObjectStub mosTL);
		bool CanDelete { get; }
		void Delete();
		System.Windows.Forms.Control Control { get; }
		bool IsSelectionInside(LCSel sel);
		void Select(LCSel sel);
		LCSel GetSelection();
	}
}
