/*
 * Declares one method that refreshes controls and is passed the originating control.
 */
using PELTELOR.ElreVia.Controls;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
	public interface IUpdateControls
	{
		void UpdateControls(Control sender);
	} // interface IUpdateControls
}
