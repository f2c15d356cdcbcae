/*
 * Provides the I/O subeditor for module instances. It is shown only when the module metadata
 * exists, has at least one IO, and the instance is not in the pool. Positions are indexes into the
 * module's IO declarations and compare numerically.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
	class IoEditorFactory : IModuleInstanceSubeditorFactory
	{
		public static Guid TheGuid {
			get { return new Guid("{A84EBD02-5D6B-423c-9462-C5C6424BA28A}"); }
		}

		public Guid SubeditorGuid {
			get { return TheGuid; }
		}

		public string GetDisplayName(IModuleInstanceObject mio)
		{
			return Strings.SubEd_Io_DisplayName;
		}

		public bool IsVisible(IModuleInstanceObject mio)
		{
			IModule module = mio.MetaData;
			return (module != null && module.Ios.Count > 0 && !GenH.IsInPool(mio));
		}

		public IModuleInstanceSubeditor Create()
		{
			return new IoEditor();
		}

		public string GetPositionText(IModuleInstanceObject mio, uint uiPosition)
		{
			string stPosition = Strings.SubEd_Io_DefaultPositionText;
			IModule module = mio.MetaData;
			// For example, position 2 of a module with three IOs names the third declaration. A
			// missing module or an index past the end gives the default text.
			if (module == null || uiPosition >= module.Ios.Count)
				return stPosition;

			IModuleIoDecl iodecl = Fun.Nth((int)uiPosition, module.Ios);
			stPosition = string.Format(Strings.SubEd_Io_PositionText_1, iodecl.DisplayName);

			return stPosition;
		}

		public int ComparePositions(uint uiPosition1, uint uiPosition2)
		{
			return uiPosition1.CompareTo(uiPosition2);
		}
	}
}
