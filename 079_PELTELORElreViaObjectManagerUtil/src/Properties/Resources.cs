using System.Drawing;
using System.IO;

namespace PELTELOR.ElreVia.ObjectManagerUtilities.Properties
{
	/// <summary>
	/// The pictures of this plug-in, embedded under "PELTELOR.ElreVia.ObjectManagerUtilities.Properties.&lt;name&gt;.ico".
	/// </summary>
	internal class Resources
	{
		/// <summary>The product icon of the dialogs.</summary>
		internal static Icon ELREVIA
		{
			get
			{
				using (Stream stream = typeof(Resources).Assembly.GetManifestResourceStream("PELTELOR.ElreVia.ObjectManagerUtilities.Properties.ELREVIA.ico"))
					return new Icon(stream);
			}
		}
	}
}
