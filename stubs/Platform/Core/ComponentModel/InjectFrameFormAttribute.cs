// Stand-in for the platform's component model: injects a proxy of the frame's window.
using System;

namespace PELTELOR.ElreVia.Core.ComponentModel
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public class InjectFrameFormAttribute : System.Attribute
    {
    }
}
