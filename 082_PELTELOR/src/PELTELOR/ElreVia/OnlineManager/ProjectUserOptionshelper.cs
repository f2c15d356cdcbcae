using System;
using System.Collections;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.OnlineManager
{	
	/// <summary>
	/// Helper class to save configuration data escaping serialization by persist.
	/// The data to save are:
	/// <ul>
	///     <li>the last successfull used InteractiveLoginIdent to login per project
	/// </ul>
	/// </summary>
	internal static class ProjectUserOptionshelper
	{
		#region Last Used Login Option

		/// <summary>
		/// Read the options for the session based InteractiveLoginIdent
		/// and compare it to the given GUID.
		/// </summary>
		/// <param name="guidObject">the project for which we want to get the last used login</param>
		/// <returns>an InteractiveLoginIdent object with the stored login data</returns>
		internal static InteractiveLoginIdent GetInteractiveLoginIdent( Guid guidObject )
		{
			// The last used login is stored newly because of this there must be an object of type InteractiveLoginIdent available to save the ident data.
			string key = guidObject.ToString().ToLowerInvariant();
			// The stored list holds at most one entry per project; the first entry whose
			// ObjectGuidString equals the lower-case project GUID is used.
			ArrayList list = new ArrayList();
			InteractiveLoginIdent oInteractiveLoginIdent = null;

			// With no stored list the result is null.
			if(OptionKey.HasValue(LAST_USED_INTERACTIVE_LOGIN, typeof(ArrayList)))	// to prevent an assertion when no value is set
				{
				list = OptionKey[LAST_USED_INTERACTIVE_LOGIN] as ArrayList;
				if(list != null)
				{
					for(int i = 0; i < list.Count; i++)
					{
						InteractiveLoginIdent ident = list[i] as InteractiveLoginIdent ;
						if( (ident != null) && ident.ObjectGuidString == key )
						{
							// A copy is returned, so edits by the caller reach the stored list
							// only through SetInteractiveLoginIdent.
							oInteractiveLoginIdent = new InteractiveLoginIdent();
							oInteractiveLoginIdent.HostName = ident.HostName;
							oInteractiveLoginIdent.NodeName = ident.NodeName;
							oInteractiveLoginIdent.UserName = ident.UserName;
							oInteractiveLoginIdent.ID = ident.ID;
							oInteractiveLoginIdent.ObjectGuidString = key;
							oInteractiveLoginIdent.Address = ident.Address;
							break;
						}
					}
				}
			}
			return oInteractiveLoginIdent;
		}

		/// <summary>
		/// Replaces the entry for the same project, or appends one, and then writes the whole list
		/// back.
		/// </summary>
		public static void SetInteractiveLoginIdent( InteractiveLoginIdent ident ) 
		{
			bool found = false;
			ArrayList list = new ArrayList();

			if(OptionKey.HasValue(LAST_USED_INTERACTIVE_LOGIN, typeof(ArrayList)))	// to prevent an assertion when no value is set
				{
				// HasValue checked the value against ArrayList, so this direct cast holds.
				list = (ArrayList)OptionKey[LAST_USED_INTERACTIVE_LOGIN];
				for(int i = 0; i < list.Count; i++)
				{
					InteractiveLoginIdent oIdent = list[i] as InteractiveLoginIdent;
					if ( (oIdent != null) && (oIdent.ObjectGuidString == ident.ObjectGuidString) )
					{
						list[i] = ident;
						found = true;
						break;
					}
				}
			}
			if(!found)
			{
				list.Add( ident );
			}
			OptionKey[LAST_USED_INTERACTIVE_LOGIN] = list;
		}

		/// <summary>
		/// Every access fetches the workspace root and creates the sub key if needed, so logins
		/// live in the workspace options, not in the project.
		/// </summary>
		private static IOptionKey OptionKey
		{
			get
			{
				return APEnvironment.OptionStorage
					.GetRootKey( OptionRoot.Workspace ).CreateSubKey( SUB_KEY );
			}
		}
		#endregion

		/// <summary>
		/// Renaming this key or LAST_USED_INTERACTIVE_LOGIN leaves logins already stored
		/// unreachable.
		/// </summary>
		private static readonly string SUB_KEY = "{FE9F63D4-9E34-43ce-9322-D46747A00F33}";
		private static readonly string LAST_USED_INTERACTIVE_LOGIN  = "LastUsedInteractiveLogin";
	}

	/// <summary>
	/// For a given ident object, an instance of this class will be stored 
	/// inside the workspace file.  
	/// <p>It will register the member variables ident, user name and Guid string.</p>
	/// </summary>
	[TypeGuid("{B8999A76-B046-48DA-8E9D-B62DEF75ED6C}")]
	[StorageVersion( "3.5.5.0" )]
	public class InteractiveLoginIdent: GenericObject2
	{
		/// <summary>
		/// Default constructor
		/// </summary>
		public InteractiveLoginIdent()
		{
		}

		/// <summary>
		/// Each field is serialized under its given name with an empty default; renaming one stops
		/// existing workspaces from reading it back.
		/// </summary>
		[DefaultSerialization("Address")]
		[StorageVersion("3.5.5.0")]
		[StorageDefaultValue("")]
		[DefaultDuplication(DuplicationMethod.Share)]
		private string _stAddress = string.Empty;

		public string Address
		{
			get{ return _stAddress; }
			set{ _stAddress = value; }
		}

		[DefaultSerialization("ID")]
		[StorageVersion("3.5.5.0")]
		[StorageDefaultValue("")]
		[DefaultDuplication(DuplicationMethod.Share)]
		private string _stID = string.Empty;

		public string ID
		{
			get{ return _stID; }
			set{ _stID = value; }
		}

		[DefaultSerialization("UserName")]
		[StorageVersion("3.5.5.0")]
		[StorageDefaultValue("")]
		[DefaultDuplication(DuplicationMethod.Share)]
		private string _stUserName = string.Empty;

		/// <summary>
		/// Stored or specified user name
		/// </summary>
		public string UserName
		{
			get{ return _stUserName; }
			set{ _stUserName = value; }
		}

		[DefaultSerialization("HostName")]
		[StorageVersion("3.5.5.0")]
		[StorageDefaultValue("")]
		[DefaultDuplication(DuplicationMethod.Share)]
		private string _stHostName = string.Empty;

		/// <summary>
		/// Stored or specified host name
		/// </summary>
		public string HostName
		{
			get{ return _stHostName; }
			set{ _stHostName = value; }
		}

		[DefaultSerialization("ObjectGuidString")]
		[StorageVersion("3.5.5.0")]
		[StorageDefaultValue("")]
		[DefaultDuplication(DuplicationMethod.Share)]
		private string _stGuidObject = string.Empty;

		/// <summary>
		/// The guid of the object the login data belongs to.
		/// </summary>
		public string ObjectGuidString
		{
			get{ return _stGuidObject; }
			// Lower-casing on every set keeps project matching independent of case; a null value
			// throws here.
			set{ _stGuidObject = value.ToLowerInvariant(); }
		}

		[DefaultSerialization("NodeName")]
		[StorageVersion("3.5.5.0")]
		[StorageDefaultValue("")]
		[DefaultDuplication(DuplicationMethod.Share)]
		private string _stNodeName = string.Empty;

		/// <summary>
		/// Name of the node required to login
		/// </summary>
		public string NodeName
		{
			get{ return _stNodeName; }
			set{ _stNodeName = value; }
		}
	}
}
