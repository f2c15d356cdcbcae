namespace PELTELOR.ElreVia.POUObject
{
	/// <summary>
	/// The level of a POU: the simple wizard creates local ones, the full wizard programs.
	/// </summary>
	public enum POULevel
	{
		Local,
		Program
	}
}
