using System;
using System.Diagnostics.CodeAnalysis;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

using static PELTELOR.ElreVia.Core.SystemInstances;

namespace CodeBase.Objects
{
    /// <summary>
    /// Implementation of the interface <see cref="IEditor"/> that makes easier to work on devices and objects
    /// in a generic (or reflective) way.
    /// </summary>
    [TypeGuid("{e137c4cb-9be7-4a99-9e6d-5411ac972df2}")]
    public class GenericEditor : IEditor
    {
        /// <summary>
        /// Null means nothing is loaded; the getters below load it lazily from the object manager.
        /// </summary>
        private IMetaObject _metaObject;

        /// <summary>
        /// Occurs before reloading data.
        /// </summary>
        public event EventHandler Reloading;

        /// <summary>
        /// Occurs after data are reloaded.
        /// </summary>
        public event EventHandler Reloaded;

        /// <summary>
        /// Occurs before saving data.
        /// </summary>
        public event EventHandler Saving;

        /// <summary>
        /// Occurs after data are saved.
        /// </summary>
        public event EventHandler Saved;

        /// <summary>
        /// Occurs when the <see cref="MetaObject"/> property value is changed.
        /// </summary>
        public event EventHandler MetaObjectChanged;

        /// <inheritdoc />
        [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1624:PropertySummaryDocumentationMustOmitSetAccessorWithRestrictedAccess", Justification = "TODO: Fix and remove this when possible.")]
        public int ProjectHandle { get; private set; }

        /// <inheritdoc />
        [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1624:PropertySummaryDocumentationMustOmitSetAccessorWithRestrictedAccess", Justification = "TODO: Fix and remove this when possible.")]
        public Guid ObjectGuid { get; private set; }

        /// <summary>
        /// Gets or sets the <see cref="IMetaObject"/> loaded and being used.
        /// </summary>
        public IMetaObject MetaObject
        {
            get
            {
                return _metaObject;
            }

            // Every assignment raises MetaObjectChanged, even when the value is null or the same
            // object, so subscribers must treat the event as an invalidation.
            set
            {
                _metaObject = value;
                RaiseMetaObjectChangedEvent();
            }
        }

        /// <summary>
        /// Gets a value indicating whether the loaded <see cref="IMetaObject"/> is to be marked to modified or not.
        /// </summary>
        public bool IsToModify
        {
            get
            {
                return MetaObject != null && MetaObject.IsToModify;
            }
        }

        /// <summary>
        /// Gets the <see cref="IMetaObject"/> to read or modify.
        /// </summary>
        /// <returns>The object that can be loaded from database.</returns>
        /// <remarks>
        /// If <see cref="MetaObject"/> is <see langword="null"/> or not to modify, the object will be loaded to modify;
        /// otherwise, the same object of has been got to modify will be returned.
        /// </remarks>
        public IMetaObject GetObjectToModify()
        {
            // A read-only copy is replaced by a modify copy; an object already in modify mode is
            // returned as is, so edits made through it are kept.
            if (MetaObject == null || !MetaObject.IsToModify)
            {
                MetaObject = ObjectMgr.GetObjectToModify(ProjectHandle, ObjectGuid);
            }

            return MetaObject;
        }

        /// <summary>
        /// Gets the <see cref="IMetaObject"/> to read.
        /// </summary>
        /// <returns>The object that can be loaded from database.</returns>
        public IMetaObject GetObjectToRead()
        {
            // Any loaded object is returned, including one already in modify mode, so reads see
            // unsaved edits.
            if (MetaObject == null)
            {
                MetaObject = ObjectMgr.GetObjectToRead(ProjectHandle, ObjectGuid);
            }

            return MetaObject;
        }

        /// <summary>
        /// Reload all content from database into the object.
        /// </summary>
        /// <remarks>All unsaved modifications will be lost.</remarks>
        public void Reload()
        {
            // Reloading is raised before the object is discarded and Reloaded after, so
            // subscribers can act on both the old and the cleared state.
            RaiseReloadingEvent();

            OnReload();

            RaiseReloadedEvent();
        }

        /// <summary>
        /// Save all modifications from the object into the database.
        /// </summary>
        /// <param name="bCommit">
        /// if <see langword="true"/> all undo-able modifications for this object
        /// are flushed from memory and cannot be restored thereafter.
        /// </param>
        [SuppressMessage("Microsoft.StyleCop.CSharp.NamingRules", "SA1305:FieldNamesMustNotUseHungarianNotation", Justification = "Hungarian notation is used by the interface.")]
        public void Save(bool bCommit)
        {
            // Saving and Saved are raised even when there is nothing to store, because OnSave only
            // writes an object in modify mode.
            RaiseSavingEvent();

            OnSave(bCommit);

            RaiseSavedEvent();
        }

        /// <summary>
        /// Set the project handle and GUID is being used.
        /// </summary>
        /// <param name="nProjectHandle">The unique handle of the project.</param>
        /// <param name="objectGuid">The unique identifier of the object within the project.</param>
        [SuppressMessage("Microsoft.StyleCop.CSharp.NamingRules", "SA1305:FieldNamesMustNotUseHungarianNotation", Justification = "Hungarian notation is used by the interface.")]
        public void SetObject(int nProjectHandle, Guid objectGuid)
        {
            // Changing the target discards the loaded object; any unsaved modifications on it are
            // lost.
            ProjectHandle = nProjectHandle;
            ObjectGuid = objectGuid;
            MetaObject = null;
        }

        /// <summary>
        /// Discards the loaded <see cref="MetaObject"/> so that it is loaded again when needed.
        /// </summary>
        protected virtual void OnReload()
        {
            // Dropping the reference is enough because the next get loads a fresh copy; unsaved
            // edits are lost.
            MetaObject = null;
        }

        /// <summary>
        /// Stores the <see cref="MetaObject"/> if it was marked to be modified.
        /// </summary>
        /// <param name="commit">
        /// If <see langword="true"/> all undo-able modifications for this object are flushed from memory and cannot be restored thereafter.
        /// </param>
        protected virtual void OnSave(bool commit)
        {
            if (MetaObject != null && MetaObject.IsToModify)
            {
                // After storing, the reference is cleared so the next access loads the saved state
                // instead of reusing the modify copy.
                ObjectMgr.SetObject(MetaObject, commit, this);
                MetaObject = null;
            }
        }

        private void RaiseReloadingEvent()
        {
            if (Reloading != null)
            {
                Reloading(this, EventArgs.Empty);
            }
        }

        private void RaiseReloadedEvent()
        {
            if (Reloaded != null)
            {
                Reloaded(this, EventArgs.Empty);
            }
        }

        private void RaiseSavingEvent()
        {
            if (Saving != null)
            {
                Saving(this, EventArgs.Empty);
            }
        }

        private void RaiseSavedEvent()
        {
            if (Saved != null)
            {
                Saved(this, EventArgs.Empty);
            }
        }

        private void RaiseMetaObjectChangedEvent()
        {
            if (MetaObjectChanged != null)
            {
                MetaObjectChanged(this, EventArgs.Empty);
            }
        }
    }
}
