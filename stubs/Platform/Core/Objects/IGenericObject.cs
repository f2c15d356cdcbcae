// Stand-in for the platform: an archivable, cloneable object of a project.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IGenericObject : IArchivable, ICloneable, IComparable
    {
    }
}
