/*
 * Declares two persisted variants of ApplicationObject that add no members of their own and differ
 * only in their marker interfaces, type GUID and storage version.
 */
#region Using directives

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

#endregion

namespace PELTELOR.ElreVia.ApplicationObject
{
	[TypeGuid("{6C18428F-9489-4435-BFC1-E25CB7497787}")]
	[StorageVersion("3.3.0.0")]
	public class HiddenAndTransientApplicationObject : ApplicationObject, ITransientObject, IHiddenObject {}

	[TypeGuid("{B6BB8495-F8DE-43C6-B51E-F5AE5811EAE0}")]
	[StorageVersion("3.5.0.0")]
	public class HiddenApplicationObject : ApplicationObject, IHiddenObject { }
}
