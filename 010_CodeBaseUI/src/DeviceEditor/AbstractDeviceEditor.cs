using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.DeviceEditor;

namespace CodeBaseUI.DeviceEditor
{
    /// <summary>
    /// Blackbox to create device editor based on cross-platform technology.
    /// </summary>
    [ SuppressMessage( "Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", Justification = "Scope is greater than class." ) ]
    public abstract class AbstractDeviceEditor : IDeviceEditor
    {
        /// <summary>
        /// Created on the first Reload, so Save and Select before that hit a null list.
        /// </summary>
        private List<ICodeBaseEditorPage> _internalPages;

        /// <summary>
        /// Gets or sets the interface that allows the device editor to interact with the surrounding editor frame.
        /// </summary>
        public virtual IDeviceEditorFrame DeviceEditorFrame { get; set; }

        /// <summary>
        /// Gets a value indicating whether the generic editor should be hidden resp. is not executed and thus not visible.
        /// </summary>
        public virtual bool HideGenericEditor
        {
            get { return true; }
        }

        /// <summary>
        /// Gets a list of all the pages.
        /// </summary>
        public IEditorPage[] Pages
        {
            // Returns a copy, so callers cannot change the internal page list.
            get
            {
                IEditorPage[] result = _internalPages.ToArray();
                return result;
            }
        }

        /// <summary>
        /// Method must be overridable by the generic device editor so it can create an instance of the designer files.
        /// Once a device editor is selected within a project, the editor method "CreatePages()" is called.
        /// </summary>
        protected abstract void CreatePages();

        /// <summary>
        /// Gets the current parameter filter delegate if one is set otherwise null.
        /// </summary>
        /// <returns>A delegate to filter the parameters or null</returns>
        public HideParameterDelegate GetParameterFilter()
        {
            return null;
        }

        /// <summary>
        /// Called by device editor to reload the device editor data.
        /// </summary>
        public void Reload()
        {
            // Pages are created lazily on the first Reload, and every Reload after that only
            // refreshes them.
            if ( _internalPages == null )
            {
                _internalPages = new List<ICodeBaseEditorPage>();
                CreatePages();
            }

            foreach ( ICodeBaseEditorPage codeBaseEditorPage in _internalPages )
            {
                codeBaseEditorPage.Reload();
            }
        }

        /// <summary>
        /// Called by device editor after a value of a UI-element is changed or another device editor save-action was performed.
        /// If the paramater bCommit is set to "false" the editor is only called to validate the values.
        /// </summary>
        /// <param name="bCommit">Boolean to check whether the editor should run according to a device editor save-action or only validate the new values
        /// </param>
        [ SuppressMessage( "Microsoft.StyleCop.CSharp.NamingRules", "SA1305:FieldNamesMustNotUseHungarianNotation", Justification = "Hungarian notation is used by the interface." ) ]
        public void Save( bool bCommit )
        {
            foreach ( ICodeBaseEditorPage codeBaseEditorPage in _internalPages )
            {
                codeBaseEditorPage.Save();
            }
        }

        /// <summary>
        /// Compare the user position with position of pages.
        /// </summary>
        /// <param name="nPosition1">First user position</param>
        /// <param name="nOffset1">Second user position</param>
        /// <param name="nPosition2">First page position</param>
        /// <param name="nOffset2">Second page position</param>
        /// <returns>
        /// - 0 means that the first position equals the second position.
        /// - -1 means the first position is smaller than the second
        /// - 1 means the first position is greater than the second position
        /// </returns>
        [ SuppressMessage( "Microsoft.StyleCop.CSharp.NamingRules", "SA1305:FieldNamesMustNotUseHungarianNotation", Justification = "Hungarian notation is used by the interface." ) ]
        public virtual int ComparePositions( long nPosition1, int nOffset1, long nPosition2, int nOffset2 )
        {
            return 0;
        }

        /// <summary>
        /// Method is called by the device editor to select a page depending on a user position.
        /// </summary>
        /// <param name="lPosition">User position</param>
        /// <param name="nOffset">User offset</param>
        /// <param name="nLength">Length value used if we have a event search</param>
        /// <returns>The page interface in the device editor that contains the position or null</returns>
        [ SuppressMessage( "Microsoft.StyleCop.CSharp.NamingRules", "SA1305:FieldNamesMustNotUseHungarianNotation", Justification = "Hungarian notation is used by the interface." ) ]
        public IEditorPage Select( long lPosition, int nOffset, int nLength )
        {
            // Position and offset are merged into one value in the form the pages test against;
            // the offset is cut to a short.
            long position = CodeBase.ThreeS.Utilities.PositionHelperWrapper.CombinePosition( lPosition, (short)nOffset );

            // The first page in creation order that can take the position is selected and
            // returned.
            foreach ( ICodeBaseEditorPage editorPage in _internalPages )
            {
                if ( editorPage.CanSelect( position, nLength ) )
                {
                    editorPage.Select( position, nLength );
                    return editorPage;
                }
            }

            return null;
        }

        /// <summary>
        /// Only valid during CreatePages or after it, since the list exists only from the first
        /// Reload.
        /// </summary>
        protected void AddEditorPages( ICodeBaseEditorPage editorPage )
        {
            _internalPages.Add( editorPage );
        }
    }
}
