/*
 * Tells the project framework how to create and present the task configuration: its type,
 * namespace, names, icon and allowed parent. Creating one builds an empty configuration, and its
 * tasks are added later as children.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TaskConfigObject
{
    /// <summary>Creates the task configuration of an application.</summary>
    [TypeGuid("{9200B7D9-4FDA-49C7-A3FC-247F8583EC00}")]
    public class TaskConfigObjectFactory : IObjectFactory
    {
        public Type ObjectType
        {
            get { return typeof(TaskConfigObject); }
        }

        public Type[] EmbeddedObjectTypes
        {
            get { return null; }
        }

        public Guid Namespace
        {
            get { return TaskConfigObject.NamespaceGuid; }
        }

        public string Name
        {
            // Name and description are read from resources on each call. The base name below is a
            // fixed string.
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Resources), "TaskConfigObjectName"); }
        }

        public string Description
        {
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Resources), "TaskConfigObjectDescription"); }
        }

        public string ObjectBaseName
        {
            get { return "Task Configuration"; }
        }

        public Icon SmallIcon
        {
            // Loaded from an embedded resource on each access. LargeIcon reuses it.
            get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.TaskConfigObject.Resources.TaskConfig.ico"); }
        }

        public Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        public Control WizardPage
        {
            get { return null; }
        }

        public Control ObjectNameControl
        {
            get { return null; }
        }

        public IObject Create()
        {
            return new TaskConfigObject();
        }

        /// <summary>
        /// Batch arguments are ignored, so the result equals Create().
        /// </summary>
        public IObject Create(string[] stBatchArguments)
        {
            return Create();
        }

        /// <summary>
        /// Nothing is done after creation.
        /// </summary>
        public void ObjectCreated(int nProjectHandle, Guid guidNewObj)
        {
        }

        public bool AcceptsParentObject(IObject parentObject)
        {
            // Must agree with TaskConfigObject.AcceptsParentObject, where an application is the
            // only parent.
            return parentObject is IApplicationObject;
        }
    }
}
