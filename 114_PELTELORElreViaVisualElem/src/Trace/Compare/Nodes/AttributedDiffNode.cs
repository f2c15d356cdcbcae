/*
 * Base class for diff nodes that carry string flags. GetTree puts the trigger-enabled flag on a
 * node, and CanAcceptSingle checks for that flag to turn the node down.
 */
namespace PELTELOR.ElreVia.VisualElem.Trace.Compare.Nodes
{
	using System.Collections.Generic;

	using PELTELOR.ElreVia.ProjectCompare;

	internal abstract class AttributedDiffNode : IDiffGenericNodeWithAttribute
	{
		#region Members

		/// <summary>
		/// The flags are the keys, and every value is null. The dictionary is created on the first
		/// AddAttribute, so while it is null HasAttribute reports no flags.
		/// </summary>
		private Dictionary<string, object>	_htAttributes;

		#endregion

		#region Methods

		internal void		AddAttribute			(string stAttribute)
		{
			if (_htAttributes == null)
			{
				_htAttributes	= new Dictionary<string, object>();
			}
			// Adding a flag that is already present does nothing, where Dictionary.Add would
			// throw.
			if (!_htAttributes.ContainsKey(stAttribute))
			{
				_htAttributes.Add(stAttribute, null);
			}
		}

		#endregion

		#region IDiffGenericNodeWithAttribute Members

		public bool		HasAttribute			(string stAttribute)
		{
			if (_htAttributes == null)
			{
				return false;
			}
			return _htAttributes.ContainsKey(stAttribute);
		}
		#endregion
	}

}
