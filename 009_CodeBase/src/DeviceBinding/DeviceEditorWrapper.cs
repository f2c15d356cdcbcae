namespace CodeBase.DeviceBinding
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;

    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceObject;

    using CodeBase.Extensions;
    using CodeBase.Helper;

    /// <summary>
    /// Represents the device editor wrapper.
    /// </summary>
    public class DeviceEditorWrapper : IEditor
    {
        /// <summary>
        /// All object access goes through this editor, so the wrapper keeps no cached object of its
        /// own.
        /// </summary>
        private readonly IEditor _editorWrapped;

        /// <summary>
        /// The inner editor.
        /// </summary>
        private class InnerEditor : IEditor
        {
            /// <summary>
            /// The device meta object.
            /// </summary>
            private IMetaObject _metaObject;

            /// <summary>
            /// Initializes a new instance of the <see cref="InnerEditor"/> class.
            /// </summary>
            /// <param name="metaObject">
            /// The meta object.
            /// </param>
            public InnerEditor(IMetaObject metaObject)
            {
                // Handle and guid are copied so that the object can be fetched again after Reload
                // or Save clear the cached meta object.
                this.ProjectHandle = metaObject.ProjectHandle;
                this.ObjectGuid = metaObject.ObjectGuid;
                this._metaObject = metaObject;
            }

            /// <summary>
            /// Gets the object guid.
            /// </summary>
            /// <value>
            /// The object id.
            /// </value>
            public Guid ObjectGuid { get; private set; }

            /// <summary>
            /// Gets the handle of the project.
            /// </summary>
            /// <value>
            /// The project handle.
            /// </value>
            public int ProjectHandle { get; private set; }

            /// <summary>
            /// Gets the object to read.
            /// </summary>
            /// <returns>
            /// The <see cref="IMetaObject"/>.
            /// </returns>
            public IMetaObject GetObjectToRead()
            {
                if (this._metaObject == null)
                {
                    // Loads lazily after Reload or Save; a cached object that is already writable
                    // is returned as it is.
                    this._metaObject = SystemInstances.ObjectMgr.GetObjectToRead(this.ProjectHandle, this.ObjectGuid);
                }

                return this._metaObject;
            }

            /// <summary>
            /// Gets the object to modify.
            /// </summary>
            /// <returns>
            /// The <see cref="IMetaObject"/>.
            /// </returns>
            public IMetaObject GetObjectToModify()
            {
                // A read-only cached object is replaced by a writable one, so pending changes on a
                // writable object are kept across calls.
                if (this._metaObject == null || !this._metaObject.IsToModify)
                {
                    this._metaObject = SystemInstances.ObjectMgr.GetObjectToModify(this.ProjectHandle, this.ObjectGuid);
                }

                return this._metaObject;
            }

            /// <summary>
            /// Reloads the device object.
            /// </summary>
            public void Reload()
            {
                this._metaObject = null;
            }

            /// <summary>
            /// Save the result.
            /// </summary>
            /// <param name="commit">
            /// Commit the changes.
            /// </param>
            public void Save(bool commit)
            {
                // Read-only objects are never written back; Save then does nothing.
                if (this._metaObject != null && this._metaObject.IsToModify)
                {
                    SystemInstances.ObjectMgr.SetObject(this._metaObject, commit, this);
                    // Clearing the cache makes the next access reload the stored state instead of
                    // the saved instance.
                    this._metaObject = null;
                }
            }

            /// <summary>
            /// Sets the object.
            /// </summary>
            /// <param name="projectHandle">The project handle</param>
            /// <param name="objectGuid">The object id.</param>
            public void SetObject(int projectHandle, Guid objectGuid)
            {
                // The cached meta object is cleared, so the next access loads the new object.
                this.ProjectHandle = projectHandle;
                this.ObjectGuid = objectGuid;
                this._metaObject = null;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceEditorWrapper" /> class.
        /// </summary>
        /// <param name="projectHandle"> The project handle. </param>
        /// <param name="objectGuid"> The object id. </param>
        [SuppressMessage(
                "Microsoft.Naming",
                "CA1720:IdentifiersShouldNotContainTypeNames",
                Justification = "The argument name is correct.")]
        public DeviceEditorWrapper(int projectHandle, Guid objectGuid) : 
            this(SystemInstances.ObjectMgr.GetObjectToRead(projectHandle, objectGuid))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceEditorWrapper" /> class.
        /// </summary>
        /// <param name="deviceMetaObject"> The device meta object. </param>
        public DeviceEditorWrapper(IMetaObject deviceMetaObject) : 
            this(new InnerEditor(deviceMetaObject))
        { 
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceEditorWrapper" /> class.
        /// </summary>
        /// <param name="editorWrapped"> The device editor to wrap. </param>
        public DeviceEditorWrapper(IEditor editorWrapped)
        {
            // The wrapper relies on the inner editor for every call, so null is rejected up front.
            if (editorWrapped == null)
            {
                throw new ArgumentNullException("editorWrapped");
            }

            this._editorWrapped = editorWrapped;
        }

        /// <summary>
        /// Gets the project handle.
        /// </summary>
        /// <value>
        /// The project handle.
        /// </value>
        public int ProjectHandle
        {
            get
            {
                return this._editorWrapped.ProjectHandle;
            }
        }

        /// <summary>
        /// Gets the object id of device object
        /// </summary>
        /// <value>
        /// The object id.
        /// </value>
        public Guid ObjectGuid
        {
            get
            {
                return this._editorWrapped.ObjectGuid;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has object to modify.
        /// </summary>
        /// <value>
        /// true if this instance has object to modify; otherwise, false.
        /// </value>
        public bool IsToModify
        {
            get
            {
                // This may load the object for reading as a side effect.
                return this.GetObjectToRead().IsToModify;
            }
        }

        /// <summary>
        /// Get the data element for a connector.
        /// </summary>
        /// <param name="connector">
        /// The connector.
        /// </param>
        /// <param name="parameterId">
        /// The parameter id.
        /// </param>
        /// <param name="subElement">The sub-element of bit-structure.</param>
        /// <returns>
        /// The <see cref="IDataElement"/>.
        /// </returns>
        public static IDataElement GetDataElement(IConnector connector, long parameterId, string subElement = null)
        {
            // Returns null when the connector does not host the parameter instead of throwing.
            if (connector.HostParameterSet.Contains(parameterId))
            {
                return GetDataElement(connector.HostParameterSet.GetParameter(parameterId), subElement);
            }

            return null;
        }

        /// <summary>
        /// Get the data element for a parameter.
        /// </summary>
        /// <param name="parameter">
        /// The parameter.
        /// </param>
        /// <param name="subElement">The sub-element path separated by '/'</param>
        /// <returns>
        /// The <see cref="IDataElement"/>.
        /// </returns>
        public static IDataElement GetDataElement(IParameter parameter, string subElement = null)
        {
            // The path is followed only for parameters with sub-elements; otherwise the parameter
            // itself is returned and the path is ignored.
            if (parameter != null && parameter.HasSubElements && !string.IsNullOrWhiteSpace(subElement))
            {
                // For "a/b" the lookup is SubElements["a"].SubElements["b"]; an empty segment from
                // "a//b" is looked up as an empty name.
                var seperatedSubElements = subElement.Split('/');
                IDataElement curSubElement = parameter;
                foreach (string seperatedSubElement in seperatedSubElements)
                {
                    curSubElement = curSubElement.SubElements[seperatedSubElement];
                }

                return curSubElement;
            }

            return parameter;
        }

        public string GetDataElementValue(ParameterReference paramRef)
        {
            // Null when the connector does not contain the parameter.
            return this.GetDataElement(paramRef)?.Value;
        }    

        public void SetDataElementValue(string value, ParameterReference paramRef)
        {
            this.SetDataElementValue(value, paramRef.ConnectorId, paramRef.ParameterId, paramRef.SubElementPath);
        }

        public void SetDataElementValue(
            string value, 
            int connectorId, 
            long parameterId, 
            string subElementPath = null)
        {
            // When a writable object is already loaded the value is always written; otherwise an
            // ordinal compare skips loading for modify when nothing changes.
            if (this.IsToModify ||
                !StringComparer.Ordinal.Equals(this.GetDataElement(connectorId, parameterId, subElementPath).Value, value))
            {
                // Throws NullReferenceException if the parameter does not exist, because the
                // result is not checked.
                this.GetDataElement(connectorId, parameterId, subElementPath, true).Value = value;
            }
        }

        /// <summary>
        /// Determines whether the parameter exists.
        /// </summary>
        /// <param name="paramRef">The parameter reference.</param>
        /// <returns>
        /// true if the parameter exists, or false.
        /// </returns>
        public bool ContainsParameter(ParameterReference paramRef)
        {
            return this.GetParameter(paramRef) != null;
        }

        /// <summary>
        /// Determines whether the data element exists.
        /// </summary>
        /// <param name="paramRef">The parameter reference.</param>
        /// <returns>
        /// true if the data element exists, or false.
        /// </returns>
        public bool ContainsDataElement(ParameterReference paramRef)
        {
            return this.GetDataElement(paramRef) != null;
        }

        /// <summary>
        /// Get the device object to modify.
        /// </summary>
        /// <returns>
        /// The <see cref="IMetaObject"/>.
        /// </returns>
        public IMetaObject GetObjectToModify()
        {
            IMetaObject metaObject = this._editorWrapped.GetObjectToRead();
            // Reuses an already writable object so edits made through it are not lost by fetching
            // a new one.
            if (!metaObject.IsToModify)
            {
                metaObject = this._editorWrapped.GetObjectToModify();
            }

            return metaObject;
        }

        /// <summary>
        /// Gets the object to read.
        /// </summary>
        /// <returns>
        /// The <see cref="IMetaObject"/>.
        /// </returns>
        public IMetaObject GetObjectToRead()
        {
            return this._editorWrapped.GetObjectToRead();
        }

        /// <summary>
        /// Reloads the device object.
        /// </summary>
        public void Reload()
        {
            this._editorWrapped.Reload();
        }

        /// <summary>
        /// Save the device object.
        /// </summary>
        /// <param name="bCommit">
        /// Commit the changes.
        /// </param>
        [SuppressMessage(
                "Microsoft.StyleCop.CSharp.NamingRules",
                "SA1305:FieldNamesMustNotUseHungarianNotation",
                Justification = "Hungarian notation is used by the interface.")]
        public void Save(bool bCommit)
        {
            this._editorWrapped.Save(bCommit);
        }

        /// <summary>
        /// Sets the device object.
        /// </summary>
        /// <param name="nProjectHandle">The project handle</param>
        /// <param name="objectGuid">The object guid id.</param>
        [SuppressMessage(
                "Microsoft.StyleCop.CSharp.NamingRules",
                "SA1305:FieldNamesMustNotUseHungarianNotation",
                Justification = "Hungarian notation is used by the interface.")]
        public void SetObject(int nProjectHandle, Guid objectGuid)
        {
            this._editorWrapped.SetObject(nProjectHandle, objectGuid);
        }

        /// <summary>
        /// Gets the observed meta object.
        /// </summary>
        /// <param name="isToModify">
        /// True if the object to modify should be received, otherwise to read.
        /// </param>
        /// <returns>
        /// The <see cref="IMetaObject"/>.
        /// </returns>
        public IMetaObject GetMetaObject(bool isToModify = false)
        {
            return isToModify ? this.GetObjectToModify() : this.GetObjectToRead();
        }

        /// <summary>
        /// Gets the observed device object.
        /// </summary>
        /// <param name="isToModify">
        /// If true, the method tries to get the meta object for modify, otherwise for read.
        /// </param>
        /// <returns>
        /// The <see cref="IDeviceObject"/>.
        /// </returns>
        public IDeviceObject GetDeviceObject(bool isToModify = false)
        {
            return this.GetMetaObject(isToModify).Cast<IDeviceObject>();
        }

        /// <summary>
        /// Gets the connector from device object.
        /// </summary>
        /// <param name="connectorId">
        /// The connector id.
        /// </param>
        /// <param name="isToModify">
        /// True if the object to modify should be received, otherwise to read.
        /// </param>
        /// <returns>
        /// The <see cref="IConnector"/>.
        /// </returns>
        public IConnector GetConnector(int connectorId, bool isToModify = false)
        {
            return this.GetMetaObject(isToModify).GetConnector(c => c.ConnectorId == connectorId);
        }

        /// <summary>
        /// Gets the data element from device object.
        /// </summary>
        /// <param name="paramRef">The parameter reference.</param>
        /// <param name="isToModify">True if the object to modify should be received, otherwise to read.</param>
        /// <returns>The <see cref="IDataElement"/>.</returns>
        public IDataElement GetDataElement(ParameterReference paramRef, bool isToModify = false)
        {
            // A reference to a different project or object is rejected so values are never read
            // from the wrong device.
            if (paramRef.ProjectHandle != this.ProjectHandle)
            {
                throw new ArgumentException("The project handle does not match with device object.", "paramRef");
            }

            if (paramRef.ObjectGuid != this.ObjectGuid)
            {
                throw new ArgumentException("The object guid does not match with device object.", "paramRef");
            }
            
            return this.GetDataElement(
                paramRef.ConnectorId, paramRef.ParameterId, paramRef.SubElementPath, isToModify);
        }

        /// <summary>
        /// Gets the data element value type.
        /// </summary>
        /// <param name="paramRef">The parameter reference.</param>
        /// <returns>The value type string of the parameter.</returns>
        public string GetDataElementBaseType(ParameterReference paramRef)
        {
            var parameter = this.GetDataElement(paramRef);
            if (parameter == null)
            {
                return null;
            }

            return parameter.BaseType;
        }

        /// <summary>
        /// Gets the data element value type.
        /// </summary>
        /// <param name="paramRef">The parameter reference.</param>
        /// <returns>The value type string of the data element.</returns>
        public string GetParameterType(ParameterReference paramRef)
        {
            // Null both for a missing parameter and for one that does not implement IParameter10.
            var parameter = this.GetParameter(paramRef) as IParameter10;
            if (parameter == null)
            {
                return null;
            }

            return parameter.ParamType;
        }

        /// <summary>
        /// Gets the parameter from device object.
        /// </summary>
        /// <param name="paramRef">The parameter reference.</param>
        /// <returns>The <see cref="IParameter"/>.</returns>
        private IParameter GetParameter(ParameterReference paramRef)
        {
            if (paramRef.ProjectHandle != this.ProjectHandle)
            {
                throw new ArgumentException("The project handle does not match with device object.", "paramRef");
            }

            if (paramRef.ObjectGuid != this.ObjectGuid)
            {
                throw new ArgumentException("The object guid does not match with device object.", "paramRef");
            }
            
            // Called without a sub-element path, so the top-level parameter is returned; it is
            // always read from the object to read.
            return (IParameter)GetDataElement(this.GetConnector(paramRef.ConnectorId), paramRef.ParameterId);
        }

        /// <summary>
        /// Gets the data element from device object.
        /// </summary>
        /// <param name="connectorId">
        /// The connector id.
        /// </param>
        /// <param name="parameterId">
        /// The parameter id.
        /// </param>
        /// <param name="subElementPath">The sub element path.</param>
        /// <param name="isToModify">
        /// True if the object to modify should be received, otherwise to read.
        /// </param>
        /// <returns>
        /// The <see cref="IDataElement"/>.
        /// </returns>
        private IDataElement GetDataElement(int connectorId, long parameterId, string subElementPath, bool isToModify = false)
        {
            // With isToModify true this loads the writable object, which SetDataElementValue needs
            // before assigning Value.
            return GetDataElement(this.GetConnector(connectorId, isToModify), parameterId, subElementPath);
        }
    }
}
