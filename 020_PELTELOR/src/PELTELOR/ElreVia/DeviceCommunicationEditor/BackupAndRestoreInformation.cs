/*
 * Mutable holder for the description of one backup: mode, device identification, comment, file
 * name and file entries. Every property has a plain getter and setter except the entry list, which
 * is read-only and replaced only through SetFileEntries.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
   internal class BackupAndRestoreInformation : IBackupAndRestoreInformation
   {

      public BackupAndRestoreInformation()
      {
      }

      private BackupAndRestoreMode _mode;
      private IDeviceIdentification _deviceident;
      /// <summary>
      /// Starts as an empty list, so FileEntries is not null on a freshly built object.
      /// </summary>
      private IList<IBackupFileEntry> _fileEntries = new Utilities.LList<IBackupFileEntry>();
      private string _stComment = string.Empty;
      private string _stFileName = string.Empty;

      #region IBackupAndRestoreInformation Members

      public BackupAndRestoreMode Mode
      {
         get { return _mode; }
         set { _mode = value; }
      }

      public IDeviceIdentification DeviceIdentification
      {
         get { return _deviceident; }
         set { _deviceident = value; }
      }

      public IList<IBackupFileEntry> FileEntries
      {
         get { return _fileEntries; }
      }

      public string Comment
      {
         get { return _stComment; }
         set { _stComment = value; }
      }

      public string FileName
      {
         get { return _stFileName; }
         set { _stFileName = value; }
      }

      /// <summary>
      /// Stores the given list reference itself, so later changes to that list show through
      /// FileEntries; passing null makes FileEntries null.
      /// </summary>
      public void SetFileEntries(IList<IBackupFileEntry> fileEntries)
      {
         _fileEntries = fileEntries;
      }

      #endregion
   }
}
