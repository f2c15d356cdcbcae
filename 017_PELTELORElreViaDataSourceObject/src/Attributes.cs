/*
 * Declares two string constants whose values equal their own identifiers.
 */
namespace PELTELOR.ElreVia.DataSourceObject
{
	internal class Attributes
	{
		public const string DataServerImage = "DataServerImage";
		public const string DataServerInstance = "DataServerInstance";

	}
}
