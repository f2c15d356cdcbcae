/*
 * Supplies a status-bar text field that shows the mouse position of the visual editor in the
 * active view. Visible and Text each fetch the engine again on every read and inspect
 * Frame.ActiveView. A CompoundVisualEditor is unwrapped to its inner VisualEditor, so both view
 * kinds show the same coordinate string.
 */
using System.Drawing;

using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualEditor
{
	[TypeGuidAttribute("{2543EC53-3CA4-4036-8299-8294AAAA799C}")]
	public class CoordinateStatusBar : ITextStatusField
	{
		#region IStatusField Members

		public int Width
		{
			// The field reserves a fixed width of 240 whatever the text.
			get { return 240; }
		}

		public ICommand DoubleClickCommand
		{
			// Null means double-clicking the field has no command.
			get { return null; }
		}

		public Color BackColor
		{
			get { return Color.Transparent; }
		}

		public Color ForeColor
		{
			get { return SystemColors.ControlText; }
		}

		public bool Visible
		{
			get
			{
      
        ComponentManager mgr = ComponentManager.Singleton;
        IEngine engine = (IEngine)mgr.InstanceFactory.GetSystemInstance(typeof(IEngine).FullName);
         
				if (engine.Frame != null)
				{
					if (engine.Frame.ActiveView is VisualEditor || engine.Frame.ActiveView is CompoundVisualEditor)
						return true;
				}

				return false;
			}
		}

		public string Text
		{
			get
			{
        ComponentManager mgr = ComponentManager.Singleton;
        IEngine engine = (IEngine)mgr.InstanceFactory.GetSystemInstance(typeof(IEngine).FullName);
				if (engine.Frame != null && engine.Frame.ActiveView != null)
				{
          // The compound view is tested first. Its VisualEditor property is cast to the concrete
          // VisualEditor to reach MousePositionString.
          if (engine.Frame.ActiveView is CompoundVisualEditor)
              return ((VisualEditor)(((CompoundVisualEditor)engine.Frame.ActiveView).VisualEditor)).MousePositionString;
                       
          if (engine.Frame.ActiveView is VisualEditor)
						return ((VisualEditor)(engine.Frame.ActiveView)).MousePositionString;

          return string.Empty;
				}

				return string.Empty;
			}
		}

		#endregion
	}
}
