/*
 * Supplies the directory rows of a runtime file system tree-table. DirectoryNodeRT shows a folder
 * icon and its destination name in the name column and leaves the size and change-date columns
 * empty. Editing the name builds the old and new paths under the model's CurrentPath and hands
 * both to the model. The implicit and placeholder subclasses swap the icon and make the name
 * column read-only.
 */
using System;
using PELTELOR.ElreVia.Controls.Controls;
using System.Drawing;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    internal class DirectoryNodeRT : AbstractRTFSNode
    {
        #region Fields
        /// <summary>
        /// Loaded once when the type is first used, then shared by all directory rows.
        /// </summary>
        private static readonly System.Drawing.Image IMAGE_FOLDER =
            FileTransferHelper.GetImageFromCommonIcon(CommonIcons.CommonIconNames.FOLDER_SMALL);

        /// <summary>
        /// Supplies CurrentPath for building full paths on rename and receives the change
        /// notification.
        /// </summary>
        private RuntimeRFSModel _model;

        #endregion

        #region Ctor

        public DirectoryNodeRT(string destination, RuntimeRFSModel model)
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
                    // The label is the raw destination string, not a full path.
                    IconLabelTreeTableViewCellData cellDir = new IconLabelTreeTableViewCellData(IMAGE_FOLDER, this._stDestination);

                    return cellDir;

                case COLIDX_SIZE:
                case COLIDX_CHANGEDATE:
                default:
                    return string.Empty;
            }
            

        }

        public override void SetValue(int nColumnIndex, object value)
        {
            string oldValue =  _stDestination;

            if (nColumnIndex == COLIDX_NAME)
            {
                try
                {
                    // Path.Combine may insert a backslash on Windows, so separators are
                    // normalized: CurrentPath "/data" and name "logs" give "/data\logs", then
                    // "/data/logs".
                    oldValue = System.IO.Path.Combine(_model.CurrentPath, _stDestination).Replace("\\", "/"); ;
                    // The new name is stored before the model is notified, so the node keeps it
                    // even if notification throws; a value of another cell type throws here.
                    _stDestination = (string)(value as IconLabelTreeTableViewCellData).Label;
                    string newValue = System.IO.Path.Combine(_model.CurrentPath, _stDestination).Replace("\\", "/"); ;
                   
                    // Unlike the file node, this notifies even when the name is unchanged.
                    _model.RaiseValueChangedDirSync(oldValue, newValue);
                }
                catch (Exception ex)
                {
                    // Errors are shown to the user instead of reaching the tree-table control.
                    APEnvironment.MessageService.Error(ex.Message, "Error_SettingRtDirectoryNodeFailed");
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

    internal class DirectoryImplicitNodeRT : DirectoryNodeRT
    {
        private static readonly System.Drawing.Image IMAGE_IMPLICIT_DIRECTORY =
           Bitmap.FromHicon(Strings.IconFolderGray.Handle);

        #region Ctor

        public DirectoryImplicitNodeRT(string destination, RuntimeRFSModel model)
            : base(destination, model)
        {
        }


        #endregion

        public override object GetValue(int nColumnIndex)
        {
            if (nColumnIndex == COLIDX_NAME)
            {
                IconLabelTreeTableViewCellData cellDir = new IconLabelTreeTableViewCellData(IMAGE_IMPLICIT_DIRECTORY, this._stDestination);
                return cellDir;
            }

            return base.GetValue(nColumnIndex);
        }

        /// <summary>
        /// Implicit directories can't be renamed from the view; other columns follow the base rule.
        /// </summary>
        public override bool IsEditable(int nColumnIndex)
        {
            if (nColumnIndex == COLIDX_NAME)
            {
                return false;
            }

            return base.IsEditable(nColumnIndex);
        }
    }

    internal class DirectoryPlaceHolderNodeRT : DirectoryNodeRT
    {
        private static readonly System.Drawing.Image IMAGE_PLACEHOLDER =
            Bitmap.FromHicon(Strings.IconFolderPlaceholder.Handle);

        #region Ctor

        public DirectoryPlaceHolderNodeRT(string destination, RuntimeRFSModel model)
            : base(destination, model)
        {
        }


        #endregion

        public override object GetValue(int nColumnIndex)
        {
            if (nColumnIndex == COLIDX_NAME)
            {
                IconLabelTreeTableViewCellData cellDir = new IconLabelTreeTableViewCellData(IMAGE_PLACEHOLDER, this._stDestination);
                return cellDir;
            }

            return base.GetValue(nColumnIndex);
        }

        /// <summary>
        /// Placeholders are also read-only in the name column, which keeps them out of SetValue's
        /// rename path.
        /// </summary>
        public override bool IsEditable(int nColumnIndex)
        {
            if (nColumnIndex == COLIDX_NAME)
            {
                return false;
            }

            return base.IsEditable(nColumnIndex);
        }
    }
}
