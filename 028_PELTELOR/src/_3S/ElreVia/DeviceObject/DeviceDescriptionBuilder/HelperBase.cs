/*
 * Stores a builder, its context, and its element as read at construction. A later change to the
 * builder's element is not seen through _xmlElement.
 */
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	internal class HelperBase
	{
		public HelperBase( BuilderBase builder )
		{
			this._builder    = builder;
			this._context    = this._builder.Context;
			this._xmlElement = builder.Value;
		}

		protected BuilderBase  _builder;
		protected BuilderContext _context;
		protected NodeBuilder  _xmlElement;
	}
}
