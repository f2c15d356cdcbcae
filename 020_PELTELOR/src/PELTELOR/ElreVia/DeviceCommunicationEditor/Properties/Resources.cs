/*
 * Loads the editor's pictures from resources embedded in this assembly, on every access. Each
 * property passes a short name to one of two helpers, which add the fixed prefix and an .ico or
 * .png ending and build an Icon or a Bitmap from the stream.
 */
using System.Drawing;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor.Properties
{
	/// <summary>
	/// The pictures of the device communication editor: icons embedded as
	/// "PELTELOR.ElreVia.DeviceCommunicationEditor.Properties.NAME.ico", images as
	/// "PELTELOR.ElreVia.DeviceCommunicationEditor.Properties.NAME.png".
	/// </summary>
	internal class Resources
	{
		/// <summary>
		/// Builds a new Icon on every call, so nothing is cached. The resource stream is disposed
		/// when the using block ends.
		/// </summary>
		private static Icon GetIcon(string name)
		{
			using (var stream = typeof(Resources).Assembly.GetManifestResourceStream("PELTELOR.ElreVia.DeviceCommunicationEditor.Properties." + name + ".ico"))
				return new Icon(stream);
		}

		/// <summary>
		/// Builds a new Bitmap the same way as GetIcon, from the .png resource of that name.
		/// </summary>
		private static Bitmap GetImage(string name)
		{
			using (var stream = typeof(Resources).Assembly.GetManifestResourceStream("PELTELOR.ElreVia.DeviceCommunicationEditor.Properties." + name + ".png"))
				return new Bitmap(stream);
		}

		/// <summary>
		/// Every property below goes through GetIcon or GetImage, so reading one property twice
		/// gives two separate objects.
		/// </summary>
		internal static Icon Debug
		{
			get { return GetIcon("Debug"); }
		}

		internal static Icon DelItemSmall
		{
			get { return GetIcon("DelItemSmall"); }
		}

		internal static Icon Error
		{
			get { return GetIcon("Error"); }
		}

		internal static Icon Exception
		{
			get { return GetIcon("Exception"); }
		}

		internal static Icon ExportXml
		{
			get { return GetIcon("ExportXml"); }
		}

		internal static Icon FolderSmall
		{
			get { return GetIcon("FolderSmall"); }
		}

		internal static Icon ImportXml
		{
			get { return GetIcon("ImportXml"); }
		}

		internal static Icon Info
		{
			get { return GetIcon("Info"); }
		}

		internal static Icon RefreshSmall
		{
			get { return GetIcon("RefreshSmall"); }
		}

		internal static Icon Warning
		{
			get { return GetIcon("Warning"); }
		}

		internal static Bitmap Download
		{
			get { return GetImage("Download"); }
		}

		internal static Bitmap Upload
		{
			get { return GetImage("Upload"); }
		}

		internal static Bitmap ImageBackground
		{
			get { return GetImage("ImageBackground"); }
		}

		internal static Bitmap ImageBackground120
		{
			get { return GetImage("ImageBackground120"); }
		}

		internal static Bitmap ImageBackgroundSecure
		{
			get { return GetImage("ImageBackgroundSecure"); }
		}

		internal static Bitmap ImageBackgroundSecure120
		{
			get { return GetImage("ImageBackgroundSecure120"); }
		}

		internal static Bitmap ImageOverlayUnknown
		{
			get { return GetImage("ImageOverlayUnknown"); }
		}
	}
}
