namespace PELTELOR.ElreVia.IPMCLI
{
	/// <summary>
	/// Names the resource set of the texts (Strings.resx) for the resource manager of Foo.
	/// </summary>
	internal class Strings
	{
	}
}
