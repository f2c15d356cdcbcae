/*
 * Plain data record for one file in a backup, holding its component, device path, size in bytes
 * and backup flags, all settable after construction.
 */
using System;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
   public class BackupFileEntry : IBackupFileEntry
   {
      private string _stComponent;
      private long _nFileSize;
      private BackupAndRestoreFlags _flags;
      private string _stPath;

      public BackupFileEntry()
      {
      }

      /// <summary>
      /// Sets all four fields. The parameterless constructor leaves the strings null and the size
      /// zero.
      /// </summary>
      public BackupFileEntry(string stComponent, string stPath, long nFileSize, BackupAndRestoreFlags flags)
      {
         _stPath = stPath;
         _nFileSize = nFileSize;
         _flags = flags;
         _stComponent = stComponent;
      }

      #region IBackupFileEntry Members

      public string Component
      {
         get { return _stComponent; }
         set { _stComponent = value; }
      }

      public long FileSize
      {
         get { return _nFileSize; }
         set { _nFileSize = value; }
      }

      public BackupAndRestoreFlags Flags
      {
         get { return _flags; }
         set { _flags = value; }
      }

      public string Path
      {
         get { return _stPath; }
         set { _stPath = value; }
      }

      #endregion
   }
}
