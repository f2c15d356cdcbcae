/*
 * Opens the trend storage configuration dialog for one trend recording object, outside the editor
 * view. Initialize must be called first to supply the object. The dialog then restores its saved
 * state and position, and stores them again only when closed with OK.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using System.Diagnostics;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.TrendRecordingEditors.TrendStorage;
using PELTELOR.ElreVia.TrendRecordingObjects;

namespace PELTELOR.ElreVia.TrendRecordingEditors
{
	[TypeGuid("{B6A246FF-EA70-4361-80F0-F4ED65C5A4C3}")]
	public sealed class StandaloneTrendStorageConfigurator : ITrendStorageConfigurator2
	{
		private ITrendRecordingObject2 _trendRecordingObject;

		public void OpenTrendStorageDialog(IWin32Window owner)
		{
			// Reached if Initialize was not called, or if it was given an object that is not an
			// ITrendRecordingObject2. It asserts in debug builds and opens nothing.
			if (null == _trendRecordingObject)
			{
				Debug.Assert(false, "ITrendStorageConfigurator2.OpenTrendStorageDialog called before ITrendStorageConfigurator2.Initialize");
				return;
			}

			// open single dialog
			using (var dlgTrendStorageConfig = new TrendStorageConfigDialog(_trendRecordingObject))
			{
				// The same fixed GUID keys both the restore and the store, so the dialog reopens
				// with its last accepted state.
				var dlgTrendStorageConfigStateId = new Guid("{C90C1785-8025-41C0-B779-F8143E237B26}");
				PELTELOR.ElreVia.Controls.Common.DialogHelper.RestoreStateWithPosition(dlgTrendStorageConfig, dlgTrendStorageConfigStateId);
				if (DialogResult.OK == dlgTrendStorageConfig.ShowDialog(owner))
				{
					PELTELOR.ElreVia.Controls.Common.DialogHelper.StoreState(dlgTrendStorageConfig, dlgTrendStorageConfigStateId);
				}
			}
		}

		public void Initialize(IObject obj)
		{
			_trendRecordingObject = obj as ITrendRecordingObject2;
		}
	}
}
