/*
 * Opens the input assistant with one module-instance category plus a next-ancestor item and
 * returns the string it produces. Instances can be picked only where the module is non-null and
 * has a page visu.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.Composer
{
	internal static class VisuInpH
	{
		public static string InvokeModuleInstInputAssistant(int nProj, IWin32Window owner)
		{
			IInputAssistantService ias = InpH.CreateInputAssistantService();
			ModuleInstanceInputAssistantCategory cat = 
				new ModuleInstanceInputAssistantCategory(
					new IInputAssistantItem[]{new NextAncestorInputAssistantItem()}, IsSelectable);

			IInputAssistantCategory[] cats = Fun.ToArr(Fun.Tuple(cat));
			return ias.Invoke(cats, null, null, null, null, null, 
				nProj, Guid.Empty, owner);
		}

		private static bool IsSelectable(IModule md, IModuleInstance mi)
		{
			return md != null && GenH.GetPageVisu(md, mi) != null;
		}
	}
}
