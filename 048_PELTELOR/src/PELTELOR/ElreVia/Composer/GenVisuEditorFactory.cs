/*
 * Registers the HMI subeditor under a fixed Guid and offers it only for module instances whose
 * module declares page visus or embedded visus. Create returns a new GenVisuEditor on each call.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Controls;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Composer
{
	class GenVisuEditorFactory : IModuleInstanceSubeditorFactory
	{
		#region Constants and Consts

		public static Guid TheGuid
		{
			// A new Guid is built on each call, always with the same value, so callers compare by
			// Guid equality.
			get { return new Guid(
					  0x4d490d20, 0xcf7f, 0x4382, 0x9d, 0x42, 0xdd, 0x26, 
							0x4, 0xd8, 0x21, 0xfe); }
		}

		#endregion

		#region Implementation of IModuleInstanceSubeditorFactory

		public Guid SubeditorGuid{ get{ return TheGuid; } }
		
		public string GetDisplayName(IModuleInstanceObject mio)
		{
			return "HMI";
		}

		public bool IsVisible(IModuleInstanceObject mio)
		{
			IModule md = mio.MetaData;
			// A null MetaData hides the subeditor; otherwise it shows when either visu list is
			// non-empty.
			return md != null
				&& (! Fun.IsEmpty(GenH.VisuDecl(md).PageVisus) 
					|| ! Fun.IsEmpty(GenH.VisuDecl(md).EmbeddedVisus));
		}

		public IModuleInstanceSubeditor Create()
		{
			 return new GenVisuEditor();
		}

		public string GetPositionText(IModuleInstanceObject mio, uint uiPosition)
		{
			 return Strings.SubEd_Visu_PosText;
		}

		public int ComparePositions(uint uiPosition1, uint uiPosition2)
		{
			// Positions are ordered by their plain unsigned value.
			return uiPosition1.CompareTo(uiPosition2);
		}

		#endregion
	}

}
