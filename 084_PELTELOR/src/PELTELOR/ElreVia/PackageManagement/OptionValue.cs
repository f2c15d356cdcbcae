/*
 * Serializable holder for one option value. OptionItem wraps package markup with BuildObjectXml,
 * whose Type attribute repeats the TypeGuid on this class, so the archive reader produces an
 * OptionValue. OptionItem then takes the result out through the read-only Value property.
 */
using System;
using System.Windows.Forms;
using System.Text;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Document;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Devices;
using PELTELOR.ElreVia.Core.Dialogs;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LibManObject;

using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.PackageManagement
{
	[TypeGuid("{2FDDFEC6-4EB4-44c5-A7FF-52DC3553745E}")]	
	[StorageVersion("3.4.3.0")]
	internal class OptionValue : GenericObject2
	{	
		[DefaultSerialization("Value")]
		[StorageVersion("3.4.3.0")]
		private object _value;		
	
		public object Value {
			get {
				return _value;
			}
		}
		
		/// <summary>
		/// Returns three lines: the Single opening tag, the given markup unchanged, and the closing
		/// tag.
		/// </summary>
		public static String BuildObjectXml(String stInnerXml)
		{
			StringBuilder builder = new StringBuilder();
			builder.AppendLine(@"<Single Type=""{2FDDFEC6-4EB4-44c5-A7FF-52DC3553745E}"" Method=""IArchivable"">");
			builder.AppendLine(stInnerXml);
			builder.AppendLine(@"</Single>");
			return builder.ToString();
		}

		/// <summary>
		/// Same wrapper, but with Type="string" in place of this class's GUID.
		/// </summary>
		public static String BuildObjectXmlDesigner(String stInnerXml)	
		{
			StringBuilder builder = new StringBuilder();
			builder.AppendLine(@"<Single Type=""string"">");
			builder.AppendLine(stInnerXml);
			builder.AppendLine(@"</Single>");
			return builder.ToString();
		}
	}
}
