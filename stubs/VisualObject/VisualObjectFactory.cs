// Stand-in for the platform's visual object plug-in: the factory by which the host (the object
// commands of the navigators) adds a visualization to a project.
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualObject
{
    [TypeGuid("{3C8E1F62-9D4B-4A75-B0E6-5F2A7C91D843}")]
    public class VisualObjectFactory : IObjectFactory
    {
        public Type ObjectType
        {
            get { return typeof(VisualObject); }
        }

        public Type[] EmbeddedObjectTypes
        {
            get { return null; }
        }

        public Guid Namespace
        {
            get { return Guid.Empty; }
        }

        public string Name
        {
            get { return "Visualization"; }
        }

        public string Description
        {
            get { return "A visualization: its elements and interface"; }
        }

        public string ObjectBaseName
        {
            get { return "Visualization"; }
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
            return new VisualObject();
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
            return true;
        }
    }
}
