// Stand-in for the platform's task configuration: the factory of the objects by which a task calls a
// POU. Its callers read the type of the objects it makes; the call objects themselves are the
// platform's and are not in this repository, so it makes none.
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
    [TypeGuid("{09075253-3244-4fb5-a0ed-610205940fc2}")]
    public class TaskPOUCallObjectFactory : IObjectFactory
    {
        public Type ObjectType
        {
            get { return typeof(ITaskPOUCallObject); }
        }

        public Type[] EmbeddedObjectTypes
        {
            get { return new Type[0]; }
        }

        public Guid Namespace
        {
            get { return Guid.Empty; }
        }

        public string Name
        {
            get { return "Task POU call"; }
        }

        public string Description
        {
            get { return Name; }
        }

        public string ObjectBaseName
        {
            get { return "POU"; }
        }

        public Icon SmallIcon
        {
            get { return null; }
        }

        public Icon LargeIcon
        {
            get { return null; }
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
            throw new NotSupportedException("The platform's task POU call objects are not in this repository.");
        }

        public IObject Create(params string[] stBatchArguments)
        {
            return Create();
        }

        public void ObjectCreated(int nProjectHandle, Guid guidNewObj)
        {
        }

        public bool AcceptsParentObject(IObject objPar)
        {
            return false;
        }
    }
}
