// Stand-in for the platform's CFC object plug-in: a label that jumps go to.
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.CFCObject
{
    [TypeGuid("{0ed44292-0b2c-49ee-b8bf-907ddca2abd0}")]
    [StorageVersion("3.3.0.0")]
    public class CFCLabelElement : CFCElement
    {
    }
}
