using System;

namespace PELTELOR.ElreVia.SubversionIntegration
{
	/// <summary>
	/// Describes a conflict
	/// </summary>
	[global::PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute()]
	public interface ISvnConflictData
	{
		/// <summary>
		/// Non null only for property conflicts
		/// </summary>
		string PropertyName
		{
			// Null for every conflict that is not a property conflict, so null means a text or
			// tree conflict.
			get;
		}

		/// <summary>
		/// The path of the base file
		/// </summary>
		string BaseFile
		{
			get;
		}

		/// <summary>
		/// The path of the workig copy file prior tio update merged and with conflict markers
		/// </summary>
		string MergedFile
		{
			// This file holds the conflict markers. WorkingObject in ISvnConflictData3 is the
			// version without them.
			get;
		}

		/// <summary>
		/// The file of the source file prior to update.
		/// </summary>
		string MyFile
		{
			get;
		}

		/// <summary>
		/// The source file about to be applied to update.
		/// </summary>
		string TheirFile
		{
			get;
		}

		/// <summary>
		/// The operation in which togeterh survey takes place.
		/// </summary>
		SvnOperation Operation
		{
			get;
		}

		/// <summary>
		/// What the local change was.
		/// </summary>
		SvnConflictAction ConflictAction
		{
			get;
		}

		/// <summary>
		/// The conflict orgin: local or repository.
		/// </summary>
		SvnConflictReason ConflictReason
		{
			get;
		}

		/// <summary>
		/// Describes how the conflict must be interpreted.
		/// </summary>
		SvnConflictType ConflictType
		{
			get;
		}

		/// <summary>
		/// Revision "my"" files are taking from.
		/// </summary>
		ISvnConflictSource LeftSource
		{
			// LeftSource belongs with the "my" files and RightSource with the "their" files.
			get;
		}

		/// <summary>
		/// Revision "their" files are taking from.
		/// </summary>
		ISvnConflictSource RightSource
		{
			get;
		}
	}

	/// <summary>
	/// Extends %ISvnConflictData
	/// </summary>
	[global::PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute()]
	public interface ISvnConflictData2 : ISvnConflictData
	{
		/// <summary>
		/// Node kind type.
		/// </summary>
		SvnNodeKind NodeKind
		{
			// Members added in extension interfaces keep ISvnConflictData unchanged. Test for
			// ISvnConflictData2 or 3 before using them.
			get;
		}

		/// <summary>
		/// Are any of the files binary?
		/// </summary>
		bool IsBinary
		{
			get;
		}
	}

	/// <summary>
	/// Extends %ISvnConflictData2
	/// </summary>
	[global::PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute()]
	public interface ISvnConflictData3 : ISvnConflictData2
	{
		/// <summary>
		/// Status infor about the parent node.
		/// </summary>
		ISvnInfo ParentInfo
		{
			get;
		}
		
		/// <summary>
		/// The property where the project.
		/// </summary>
		Guid MetaObjectPropertyGuid
		{
			// The object properties below mirror the file paths of the base interfaces as
			// in-memory values. They are not read from disk.
			get;
		}

		/// <summary>
		/// object version of %ISvnConflictData2.BaseFile
		/// </summary>
		object BaseObject
		{
			get;
		}

		/// <summary>
		/// object version of %ISvnConflictData2.MergedFile
		/// </summary>
		object MergedObject
		{
			get;
		}

		/// <summary>
		/// object version of %ISvnConflictData2.MyFile
		/// </summary>
		object MyObject
		{
			get;
		}

		/// <summary>
		/// object version of %ISvnConflictData2.TheirFile
		/// </summary>
		object TheirObject
		{
			get;
		}

		/// <summary>
		/// object version of ISvnConflictData.TheirFile without conflict markers.
		/// </summary>
		object WorkingObject
		{
			get;
		}

		/// <summary>
		/// Mime-type?
		/// </summary>
		string MimeType
		{
			get;
		}

		/// <summary>
		/// full path
		/// </summary>
		string FullPath
		{
			get;
		}
	}

	/// <summary>
	/// Repository source of %ISvnConflictData
	/// </summary>
	[global::PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute()]
	public interface ISvnConflictSource
	{
		/// <summary>
		/// URL of the repository file
		/// </summary>
		Uri Url
		{
			get;
		}

		/// <summary>
		/// Path in the repository
		/// </summary>
		Uri RepositoryPathUrl
		{
			get;
		}

		/// <summary>
		/// Page relative root.
		/// </summary>
		Uri RepositoryRootUrl
		{
			get;
		}

		/// <summary>
		/// svn version the values are taken from.
		/// </summary>
		long Revision
		{
			// A plain revision number, not an ISvnRevision, so it cannot express HEAD or a date.
			get;
		}
	}

	/// <summary>
	/// Extends %ISvnConflictSource
	/// </summary>
	[global::PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute()]
	public interface ISvnConflictSource2 : ISvnConflictSource
	{
		/// <summary>
		/// Node kinde of the repository file.
		/// </summary>
		SvnNodeKind NodeKind
		{
			get;
		}
	}
}
