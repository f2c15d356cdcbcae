/*
 * Builds the messages reported while objects are exported or imported, each fixing its text and
 * severity when it is constructed. Export messages name the object from the project and fall back
 * to its guid. Import messages carry only the name they are given and point at no object. Position
 * is always -1 and Length 0, so no message marks a span of text.
 */
using System;

using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ObjectCommands
{
	/// <summary>
	/// A message of the export/import category about one object (or about none: handle -1, empty guid).
	/// </summary>
	internal abstract class ExportImportMessage : IMessage
	{
		private readonly int _nProjectHandle;
		private readonly Guid _objectGuid;
		private readonly string _stText;
		private readonly Severity _severity;

		protected ExportImportMessage(int nProjectHandle, Guid objectGuid, string stText, Severity severity)
		{
			_nProjectHandle = nProjectHandle;
			_objectGuid = objectGuid;
			_stText = stText;
			_severity = severity;
		}

		public int ProjectHandle
		{
			get { return _nProjectHandle; }
		}

		public Guid ObjectGuid
		{
			get { return _objectGuid; }
		}

		/// <summary>
		/// With -1 here and a zero offset and length, no message points into a text.
		/// </summary>
		public long Position
		{
			get { return -1; }
		}

		public short PositionOffset
		{
			get { return 0; }
		}

		public short Length
		{
			get { return 0; }
		}

		public string Text
		{
			get { return _stText; }
		}

		public Severity Severity
		{
			get { return _severity; }
		}

		/// <summary>
		/// Returns an empty string when there is no object (handle below 0 or the empty guid). Any
		/// exception from the lookup gives the guid's text instead, so building a message never
		/// fails on the name.
		/// </summary>
		protected static string GetObjectName(int nProjectHandle, Guid objectGuid)
		{
			if (nProjectHandle < 0 || objectGuid == Guid.Empty)
				return string.Empty;
			try
			{
				return APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid).Name;
			}
			catch
			{
				return objectGuid.ToString();
			}
		}
	}

	/// <summary>An object could not be exported.</summary>
	internal class ExportErrorMessage : ExportImportMessage
	{
		/// <summary>
		/// The name is looked up now, so the text keeps the name the object had when the export
		/// failed. ex must not be null, since its Message is read.
		/// </summary>
		internal ExportErrorMessage(int nProjectHandle, Guid objectGuid, Exception ex, string stProfileName)
			: base(nProjectHandle, objectGuid, string.Format("Export of '{0}' failed ({1}): {2}", GetObjectName(nProjectHandle, objectGuid), stProfileName, ex.Message), Severity.Error)
		{
		}
	}

	/// <summary>An object was written to an export file of its own kind.</summary>
	internal class ExportExtensionMessage : ExportImportMessage
	{
		internal ExportExtensionMessage(IMetaObjectStub metaObjectStub)
			: base(metaObjectStub.ProjectHandle, metaObjectStub.ObjectGuid, string.Format("'{0}' is exported by its own extension", metaObjectStub.Name), Severity.Information)
		{
		}
	}

	/// <summary>An object has been exported into a file.</summary>
	internal class ExportProgressMessage : ExportImportMessage
	{
		internal ExportProgressMessage(int nProjectHandle, Guid objectGuid, string stFileName)
			: base(nProjectHandle, objectGuid, string.Format("Exported '{0}' to {1}", GetObjectName(nProjectHandle, objectGuid), stFileName), Severity.Information)
		{
		}
	}

	/// <summary>An object has been imported.</summary>
	internal class ImportProgressMessage : ExportImportMessage
	{
		/// <summary>
		/// Import messages use handle -1 and the empty guid, so they refer to no project object and
		/// GetObjectName is never used for them.
		/// </summary>
		internal ImportProgressMessage(string stName)
			: base(-1, Guid.Empty, string.Format("Imported '{0}'", stName), Severity.Information)
		{
		}
	}

	/// <summary>An object (or the whole import) failed.</summary>
	internal class ImportErrorMessage : ExportImportMessage
	{
		internal ImportErrorMessage(string stName, Exception ex)
			: base(-1, Guid.Empty, string.Format("Import of '{0}' failed: {1}", stName, ex.Message), Severity.Error)
		{
		}

		/// <summary>
		/// For a failure not tied to one named object.
		/// </summary>
		internal ImportErrorMessage(Exception ex)
			: base(-1, Guid.Empty, string.Format("Import failed: {0}", ex.Message), Severity.Error)
		{
		}
	}

	/// <summary>An object was left out of the import.</summary>
	internal class ImportSkipMessage : ExportImportMessage
	{
		internal ImportSkipMessage(string stName)
			: base(-1, Guid.Empty, string.Format("'{0}' was skipped", stName), Severity.Warning)
		{
		}
	}
}
