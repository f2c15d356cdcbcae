/*
 * Builds a product-specific temporary folder for FDT files under the system temp path, creating it
 * if absent.
 */
using System.IO;
using System.Xml.Serialization;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Object;


using PELTELOR.ElreVia.DeviceObject;

using PELTELOR.ElreVia.FdtCommunicationManager;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
	public partial class CANopenCreateDevDescFactory : IFdtCreateDevDescFactory3, IFdtCreateDevDescFactory2, IFdtCreateDevDescFactory
	{
		#region temporary file path 
		private string GetTempDirectory()
		{
			string tmpPath = null;
			// Every exception is swallowed, so callers may get null if GetTempPath fails, or a
			// partially combined path that doesn't exist if a later step fails.
			try
			{
				tmpPath = Path.GetTempPath();
				tmpPath = Path.Combine(tmpPath, APEnvironment.Engine.OEMCustomization.ProductPathComponent);
				tmpPath = Path.Combine(tmpPath, "FdtTemporaryFiles");
				if (!Directory.Exists(tmpPath))
				{
					Directory.CreateDirectory(tmpPath);
				}
			}
			catch
			{
			}
			return tmpPath;
		}
		#endregion //temporary file path
	}
}
