/*
 * Supplies helpers for the visu subeditor: refilling a combo box with a selection, and building
 * undoable actions that change a module instance's page visu, top-level flag and embedded visus.
 * Each action captures new and old values when built; its do and undo delegates fetch the object
 * through getObj with true, write through the writable visu data, then run the callback so the
 * editor can refresh. Reads that only capture state use getObj with false.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
	internal static class VisuEdH
	{
		#region ComboBox

		/// <summary>
		/// Selects the first item equal to tCur, or index 0 when none matches; for items a, b, a
		/// with tCur a, index 0 is chosen. BeginUpdate and EndUpdate keep the box from redrawing
		/// for every added item.
		/// </summary>
		public static void RefreshItems<T>(ComboBox cb, IEnumerable<T> items, T tCur)
		{
			cb.BeginUpdate();
			cb.Items.Clear();
			IEqualityComparer<T> cmp = EqualityComparer<T>.Default;
			int nSelIdx = -1;
			foreach (T t in items)
			{
				if (nSelIdx == -1 && cmp.Equals(tCur, t))
					nSelIdx = cb.Items.Count;
				cb.Items.Add(t);
			}
			
			cb.SelectedIndex = (nSelIdx == -1) ? 0 : nSelIdx;
			cb.EndUpdate();
		}


		#endregion

		#region Actions

		public static IUndoableAction ActionSetPageVisu(GetModuleInstanceObj getObj,
			string stNewPageVisu, string stOldPageVisu, Proc1<string> cb)
		{
			return new UndoActionEditor(
				delegate
				{
					// The comparison is ordinal, so names differing only in case still count as a
					// change; when equal, both delegates do nothing.
					if(stNewPageVisu != stOldPageVisu)
					{
						IModuleInstanceObject mio = getObj.Invoke(true);
						IVisuInstanceDataW visuData = GenH.GetVisuDataW(mio);
						visuData.SetPageVisu(stNewPageVisu);
						cb(stNewPageVisu);
					}
				},
				delegate
				{
					if(stNewPageVisu != stOldPageVisu)
					{
						IModuleInstanceObject mio = getObj.Invoke(true);
						IVisuInstanceDataW visuData = GenH.GetVisuDataW(mio);
						visuData.SetPageVisu(stOldPageVisu);
						cb(stOldPageVisu);
					}
				},
				string.Format(Strings.SubEd_Visu_Act_SetPageVisu_1, stNewPageVisu),
				string.Format(Strings.SubEd_Visu_Act_SetPageVisu_1, stOldPageVisu));
		}

		public static IUndoableAction ActionSetToplevelTab(GetModuleInstanceObj getObj,
			bool bNew, bool bOld, Proc1<bool> cb)
		{
			return new UndoActionEditor(
				delegate
				{
					if(bOld != bNew)
					{
						IModuleInstanceObject mio = getObj.Invoke(true);
						IVisuInstanceDataW visuData = GenH.GetVisuDataW(mio);
						visuData.SetToplevelTab(bNew);
						cb(bNew);
					}
				},
				delegate
				{
					if(bOld != bNew)
					{
						IModuleInstanceObject mio = getObj.Invoke(true);
						IVisuInstanceDataW visuData = GenH.GetVisuDataW(mio);
						visuData.SetToplevelTab(bOld);
						cb(bOld);
					}
				},
				string.Format(Strings.SubEd_Visu_Act_SetToplevel_1, bNew),
				string.Format(Strings.SubEd_Visu_Act_SetToplevel_1, bOld));
		}

		/// <summary>
		/// Replaces the target of the entry at iIndex, keeping its link id and visu name, then
		/// hands the whole list to ActionSetEmbeddedVisus. A target equal ignoring case yields a
		/// no-op action; an index outside the list throws ArgumentException.
		/// </summary>
		public static IUndoableAction ActionSetEmbeddedTarget(GetModuleInstanceObj getObj,
			int iIndex, string stNewTarget, Proc0 cb)
		{
			IModuleInstanceObject mio = getObj.Invoke(false);
			List<IEmbeddedVisuInfo> 
				evis = ListH.Create(GenH.GetEmbeddedVisus(mio));
			if(iIndex < 0 || iIndex >= evis.Count)
				throw new ArgumentException("ActionSetEmbeddedTarget");

			IEmbeddedVisuInfo evOld = evis[iIndex];
			string stOldTarget = evOld.Target;
			if(GenH.StrEqCI(stOldTarget, stNewTarget))
				return new UndoActionNOP();

			evis[iIndex] = new EmbeddedVisuInfo(evOld.LinkId, stNewTarget, evOld.VisuName);
			return ActionSetEmbeddedVisus(getObj, evis, cb);
		}

		/// <summary>
		/// Like ActionSetEmbeddedTarget, but replaces the visu name and keeps link id and target.
		/// </summary>
		public static IUndoableAction ActionSetEmbeddedVisu(GetModuleInstanceObj getObj,
			int iIndex, string stNewVisu, Proc0 cb)
		{
			IModuleInstanceObject mio = getObj.Invoke(false);
			List<IEmbeddedVisuInfo> evis = ListH.Create(GenH.GetEmbeddedVisus(mio));
			if(iIndex < 0 || iIndex >= evis.Count)
				throw new ArgumentException("ActionSetEmbeddedVisu");

			IEmbeddedVisuInfo evOld = evis[iIndex];
			string stOldVisu = evOld.VisuName;
			if(GenH.StrEqCI(stOldVisu, stNewVisu))
				return new UndoActionNOP();

			evis[iIndex] = new EmbeddedVisuInfo(evOld.LinkId, evOld.Target, stNewVisu);
			return ActionSetEmbeddedVisus(getObj, evis, cb);
		}

		public static IUndoableAction ActionSetEmbeddedVisus(GetModuleInstanceObj getObj,
			IEnumerable<IEmbeddedVisuInfo> evis, Proc0 cb)
		{
			IModuleInstanceObject mio = getObj.Invoke(false);
			IVisuInstanceData visuData = GenH.GetVisuData(mio);
			// The old list is read when the action is built, before do runs, so undo writes back
			// the state seen at that time.
			IEnumerable<IEmbeddedVisuInfo> evisOld = visuData.EmbeddedVisus;

			return new UndoActionEditor(
				delegate
				{
					IModuleInstanceObject mioW = getObj.Invoke(true);
					IVisuInstanceDataW visuDataW = GenH.GetVisuDataW(mioW);
					visuDataW.SetEmbeddedVisus(evis);
					cb();
				},
				delegate
				{
					IModuleInstanceObject mioW = getObj.Invoke(true);
					IVisuInstanceDataW visuDataW = GenH.GetVisuDataW(mioW);
					visuDataW.SetEmbeddedVisus(evisOld);
					cb();
				},
				Strings.SubEd_Visu_Act_SetEmb,
				Strings.SubEd_Visu_Act_ResetEmb);
		}

		#endregion
	}
}
