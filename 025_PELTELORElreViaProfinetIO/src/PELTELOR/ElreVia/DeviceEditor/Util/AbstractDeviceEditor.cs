/*
 * Base for device editors that holds the connector id, the editor frame and a parameter-hide
 * delegate, while subclasses supply Pages, Reload and Save.
 */
#region Using
using PELTELOR.ElreVia.Core.Objects;


#endregion

namespace PELTELOR.ElreVia.DeviceEditor.Util
{
	public abstract class AbstractDeviceEditor : IConnectorEditor, IBaseDeviceEditor
	{
		private HideParameterDelegate _ParameterDelegate;
		private int _ConnectorId;
		private IConnectorEditorFrame _ParentFrame;

		#region Abstract Members

		public abstract IEditorPage[] Pages { get; }

		public abstract void Reload();

		public abstract void Save(bool bCommit);

		#endregion

		#region Properties

		public HideParameterDelegate ParameterDelegate
		{
			get { return _ParameterDelegate; }
			set { _ParameterDelegate = value; }
		}

		/// <summary>
		/// Returns null without consulting ParameterDelegate, so no parameter is hidden through
		/// this base.
		/// </summary>
		public HideParameterDelegate GetParameterFilter() { return null; }

		public int ConnectorId
		{
			get { return _ConnectorId; }
			set { _ConnectorId = value; }
		}

		public IConnectorEditorFrame ConnectorEditorFrame
		{
			get { return _ParentFrame; }
			set
			{
				// A null frame is ignored, so once set the frame cannot be cleared.
				if (value == null)
					return;
				_ParentFrame = value;
			}
		}

		public virtual bool HideGenericEditor { get { return true; } }

		#endregion
	}
}
