/*
 * Supplies file rows and a refresh row for the runtime file system tree-table. FileNodeRT reads
 * the name, size and change date from its entry info. When its name is edited, it builds old and
 * new slash-separated paths under the model's CurrentPath and notifies the model only if they
 * differ. RefreshNodeRT shows a message in the name column and rejects every edit.
 */
using System;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    internal class FileNodeRT : AbstractRTFSNode
    {
        #region Fields

        private RuntimeRFSModel _model;
        #endregion

        #region Ctor

        public FileNodeRT(string destination, RuntimeRFSModel model)
            : base(destination)
        {
            _model = model;
        }

        #endregion


        public override object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case COLIDX_NAME:
                   // The name shown comes from the entry info, not from the destination passed to
                   // the constructor.
                   IconLabelTreeTableViewCellData cellRootDir = new IconLabelTreeTableViewCellData(GetImage(), this._entryInfo.Name);
                    return cellRootDir;
                  
                case COLIDX_SIZE:
                    return _entryInfo.GetFileSize();

                case COLIDX_CHANGEDATE:
                    return _entryInfo.LastModification;
                
                default:
                    return string.Empty;
            }
        }


        public override void SetValue(int nColumnIndex, object value)
        {
            string oldValue = _stDestination;

            if (nColumnIndex == COLIDX_NAME)
            {
                try
                {
                    // The old path is built from the entry's current name, with separators
                    // normalized to forward slashes as in the directory node.
                    oldValue = System.IO.Path.Combine(_model.CurrentPath, _entryInfo.Name).Replace("\\", "/"); ;
                    // A value of another cell type throws here, and a non-string label gives null,
                    // which makes Path.Combine throw; the catch reports both.
                    string fileName = (value as IconLabelTreeTableViewCellData).Label as string;
                    
                    string newValue = System.IO.Path.Combine(_model.CurrentPath, fileName).Replace("\\","/"); ;

                    // Skips the notification when the edit leaves the name as it was.
                    if (oldValue != newValue)
                    {
                        // The node's own name and entry info aren't changed here.
                        _model.RaiseValueChangedFileSync(oldValue, newValue);
                    }
                }
                catch (Exception ex)
                {
                    APEnvironment.MessageService.Error(ex.Message, "Error_SettingRtFileNodeFailed");
                }
            }
            else
            {
                throw new ArgumentException();
            }
        }

       

        private TreeTableModelEventArgs CreateEventArgs()
        {
            return new TreeTableModelEventArgs(null, -1, this);
        }
    }

   
    #region Dummy Refresh Node
    internal class RefreshNodeRT : AbstractRTFSNode
    {
        #region Ctor

        public RefreshNodeRT()
            : base(string.Empty)
        {
        }

        #endregion

        public override object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                
                case COLIDX_NAME:
                    // No icon; the label is a fixed message from the resources.
                    IconLabelTreeTableViewCellData cellRootDir = new IconLabelTreeTableViewCellData(null, Strings.UpDownloadRefreshListMessage);
                    return cellRootDir;

                case COLIDX_SIZE:
                case COLIDX_CHANGEDATE:
                default:
                    return string.Empty;
            }
        }


        public override void SetValue(int nColumnIndex, object value)
        {
            // The refresh row can't be edited, so any set is rejected.
            throw new ArgumentException();
        }

        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }
       
    }

    #endregion
}
