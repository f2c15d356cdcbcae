// Stand-in for the platform (declared from what its callers use).
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>
    /// Creates the objects of one kind, from the object wizard or from batch arguments.
    /// </summary>
    public interface IObjectFactory
    {
        Type ObjectType { get; }

        Type[] EmbeddedObjectTypes { get; }

        Guid Namespace { get; }

        string Name { get; }

        string Description { get; }

        string ObjectBaseName { get; }

        Icon SmallIcon { get; }

        Icon LargeIcon { get; }

        Control WizardPage { get; }

        Control ObjectNameControl { get; }

        IObject Create();

        IObject Create(params string[] stBatchArguments);

        void ObjectCreated(int nProjectHandle, Guid guidNewObj);

        bool AcceptsParentObject(IObject objPar);
    }
}
