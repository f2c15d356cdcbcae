using System;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.OnlineManager
{
	/// <summary>
	/// Information about an item of the filesystem.
	/// </summary>
	public class DirInfo : IDirInfo3
	{
		
		/// <summary>
		/// Initializes a new instance of the <see cref="OnlineManager.DirInfo"/> class.
		/// </summary>
		public DirInfo()
		{}
		
		#region IDirInfo
		
		private string _stName;
		
		/// <summary>
		/// Gets or sets the name of item.
		/// </summary>
		/// <value>The name of the item.</value>
		public string Name
		{
			get { return _stName; }
			set {_stName = value;}
		}
		
		/// <summary>
		/// Despite its name this value is a string and is stored without checks.
		/// </summary>
		private string _nNameLength; /*Parameter for the length of structure element Name.*/
		
		/// <summary>
		/// Gets or sets the length of the name.
		/// </summary>
		public string NameLength
		{
			get { return _nNameLength; }
			set { _nNameLength = value; }
		}
		
		private DateTime _lCreation; /*Date of creation (seconds since 1.1.1970)*/
		
		/// <summary>
		/// Gets the creation date.
		/// </summary>
		/// <value>The creation date.</value>
		public DateTime Creation
		{
			get { return _lCreation; }
		}

		/// <summary>
		/// Sets the creation date from the elapsed seconds since the 1st of January in 1970.
		/// </summary>
		/// <param name="creation">Elapsed seconds since the 1st of January in 1970.</param>
		public void setCreation(uint creation)
		{
			// The value is built with DateTimeKind.Unspecified and no time-zone conversion. For
			// example, 86400 becomes 2 January 1970 00:00.
			_lCreation = new DateTime(1970,1,1,0,0,0);
			_lCreation =  _lCreation.AddSeconds(creation);
		}
		private DateTime _lLastAccess; /*data of last access (seconds since 1.1.1970).*/
		
		/// <summary>
		/// Gets the date of the last access.
		/// </summary>
		/// <value>The date of the last access.</value>
		public DateTime LastAccess
		{
			get { return _lLastAccess; }
		}
		
		/// <summary>
		/// Sets the date of the last access from the elapsed seconds since the 1st of January in 1970.
		/// </summary>
		/// <param name="lastAccess">Elapsed seconds since the 1st of January in 1970.</param>
		public void setLastAccess(uint lastAccess)
		{
			_lLastAccess = new DateTime(1970,1,1,0,0,0);
			_lLastAccess =  _lLastAccess.AddSeconds(lastAccess);
		}
		private DateTime _lLastModification;
		
		/// <summary>
		/// Gets the date of the last modification.
		/// </summary>
		/// <value>The date of the last modification.</value>
		public DateTime LastModification
		{
			get { return _lLastModification; }
		}
		
		/// <summary>
		/// Sets the date of the last modification from the elapsed seconds since the 1st of January in 1970.
		/// </summary>
		/// <param name="lastModification">Elapsed seconds since the 1st of January in 1970.</param>
		public void setLastModification(uint lastModification)
		{
			_lLastModification = new DateTime(1970,1,1,0,0,0);
			_lLastModification = _lLastModification.AddSeconds(lastModification);
		}
		private uint _lFlag;
		
		/// <summary>
		/// Gets or sets the flags of the item.
		/// </summary>
		public uint Flag
		{
			get { return _lFlag; }
			set { _lFlag = value; }
		}

		/// <summary>
		/// Size of the item in bytes.
		/// </summary>
		private uint _lSize;

		/// <summary>
		/// Gets or sets the  size in bytes.
		/// </summary>
		/// <value>Interger value.</value>
		public uint Size 
		{
			get { return _lSize; }
			// A value of 0 is ignored, so the previous size, or 0 initially, is kept.
			set 
			{
				if (value != 0)
				{
					_lSize = value;
				}
			}
		}

		/// <summary>
		/// Gets the file size in bytes, KB, MB and GB in human readable form.
		/// </summary>
		/// <returns>File size in human readable form.</returns>
		public string GetFileSize()
		{
			if (_lSize < 1024)
			{
				return string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "B_Pattern"), _lSize);
			}
			else if (_lSize < 1048576)
			{
				return string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "KB_Pattern"), (float)_lSize / 1024, _lSize);
			}
			else if (_lSize < 1073741824)
			{
				return string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "MB_Pattern"), (float)_lSize / 1048576, _lSize);
			}
			else
			{
				return string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "GB_Pattern"), (float)_lSize / 1024 / 1024 / 1024, _lSize);
			}
		}

		private AdditionalDirInfo _additionalDirInfo;

		/// <summary>
		/// Gets or sets the additional directory info flags.
		/// </summary>
		/// <value>File flags from enum <see cref="_3S.ElreVia.Core.Online.AdditionalDirInfo"/>.</value>
		public AdditionalDirInfo AdditionalDirInfoFlags
		{
			get { return _additionalDirInfo; }
			set { _additionalDirInfo = value; }
		}

		#endregion
	}
}
