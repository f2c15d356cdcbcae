/*
 * Provides the read-only editor view for cams. The factory creates a CAMEditorView for CAMObject
 * and its subclasses. The host then calls SetObject, which stores the project handle and guid and
 * reloads, writing one list row per cam point with its X, Y, V, A and J values. Each read goes
 * through the object manager, so the list shows the stored cam as of the last Reload. The view
 * changes no data and has no selection.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.CAMObject
{
	/// <summary>
	/// The editor of a cam: a plain view of its points (master X, slave Y, velocity, acceleration,
	/// jerk). While it is the active view, the command "display generated code" shows the cam's code.
	/// </summary>
	[TypeGuid("{4b07f944-e0a9-46f6-a0de-dee11fdedb09}")]
	public class CAMEditorViewFactory : IModelessEditorViewFactory
	{
		public IEditorView Create()
		{
			return new CAMEditorView();
		}

		public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
		{
			// IsAssignableFrom accepts CAMObject and derived types; the embedded types play no
			// part.
			return typeof(CAMObject).IsAssignableFrom(objectType);
		}

		public string Name
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CAMEditor"); }
		}

		public string Description
		{
			get { return Name; }
		}

		public Icon SmallIcon
		{
			// No icons are provided, here or by the view.
			get { return null; }
		}

		public Icon LargeIcon
		{
			get { return null; }
		}
	}

	internal class CAMEditorView : UserControl, IEditorView
	{
		private readonly ListView _points = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, GridLines = true };
		/// <summary>
		/// -1 until SetObject runs; Caption uses this to avoid reading an object before one is set.
		/// </summary>
		private int _nProjectHandle = -1;
		private Guid _objectGuid;

		public CAMEditorView()
		{
			foreach (string stColumn in new[] { "X", "Y", "V", "A", "J" })
				_points.Columns.Add(stColumn, 100, HorizontalAlignment.Right);
			Controls.Add(_points);
		}

		internal ListView Points
		{
			get { return _points; }
		}

		#region IEditor

		public IEditor Editor
		{
			get { return this; }
		}

		public Guid ObjectGuid
		{
			get { return _objectGuid; }
		}

		public int ProjectHandle
		{
			get { return _nProjectHandle; }
		}

		public void SetObject(int nProjectHandle, Guid objectGuid)
		{
			_nProjectHandle = nProjectHandle;
			_objectGuid = objectGuid;
			// Reloads right after storing the ids, so the list switches to the new object
			// immediately.
			Reload();
		}

		public IMetaObject GetObjectToRead()
		{
			return APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, _objectGuid);
		}

		public IMetaObject GetObjectToModify()
		{
			return APEnvironment.ObjectMgr.GetObjectToModify(_nProjectHandle, _objectGuid);
		}

		/// <summary>The view changes nothing, so there is nothing to save.</summary>
		public void Save(bool bCommit)
		{
		}

		public void Reload()
		{
			// Casts without a check, relying on the factory accepting only cams.
			CAMObject cam = (CAMObject)GetObjectToRead().Object;
			// BeginUpdate and EndUpdate suppress repainting while every row is replaced, so the
			// list redraws only once.
			_points.BeginUpdate();
			_points.Items.Clear();
			for (int i = 0; i < cam.NumberOfPoints; i++)
			{
				PELTELOR.ElreVia.Core.ICAMPoint point = cam.GetPoint(i);
				// Invariant culture keeps the decimal point fixed, e.g. 1.5 shows as "1.5"
				// whatever the system locale is.
				_points.Items.Add(new ListViewItem(Array.ConvertAll(new[] { point.X, point.Y, point.V, point.A, point.J }, d => d.ToString(CultureInfo.InvariantCulture))));
			}
			_points.EndUpdate();
		}

		#endregion

		#region IView

		public Control Control
		{
			get { return this; }
		}

		public Control[] Panes
		{
			get { return new Control[] { this }; }
		}

		public string Caption
		{
			// Empty until SetObject has given a valid handle; afterwards it is the stored object's
			// name, read anew on every access.
			get { return _nProjectHandle < 0 ? string.Empty : GetObjectToRead().Name; }
		}

		public string Description
		{
			get { return Caption; }
		}

		public Icon SmallIcon
		{
			get { return null; }
		}

		public Icon LargeIcon
		{
			get { return null; }
		}

		public DockingPosition DefaultDockingPosition
		{
			get { return DockingPosition.Document; }
		}

		public DockingPosition PossibleDockingPositions
		{
			// Only ever opens as a document.
			get { return DockingPosition.Document; }
		}

		public void ExecuteStandardCommand(Guid commandGuid)
		{
		}

		public bool CanExecuteStandardCommand(Guid commandGuid)
		{
			return false;
		}

		public void Select(long nPosition, int nLength)
		{
		}

		public void GetSelection(out long pos, out int nLength)
		{
			// -1 and 0 report that nothing is selected.
			pos = -1;
			nLength = 0;
		}

		public int ComparePositions(long posX, long posY)
		{
			// Positions are compared as plain numbers.
			return posX.CompareTo(posY);
		}

		#endregion
	}
}
