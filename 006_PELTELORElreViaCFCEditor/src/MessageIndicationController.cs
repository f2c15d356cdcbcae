using System;
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.CFCObject;

namespace PELTELOR.ElreVia.CFCEditor
{
	/// <summary>
	/// Holds the message indications of an editor, one list for the items of its chart.
	/// </summary>
	internal class MessageIndicationController
	{
		private readonly List<MessageIndication> _messageIndications = new List<MessageIndication>();

		public IList<MessageIndication> MessageIndications
		{
			get { return _messageIndications; }
		}

		/// <summary>
		/// The first indication of the item, or null.
		/// </summary>
		public MessageIndication GetMessageIndication(long nItemId)
		{
			return _messageIndications.FirstOrDefault(m => m.ItemId == nItemId);
		}

		public IEnumerable<MessageIndication> GetMessageIndications(Func<MessageIndication, bool> predicate)
		{
			return _messageIndications.Where(predicate);
		}

		/// <summary>
		/// The indication of the page itself, or null.
		/// </summary>
		public MessageIndication GetPageMessage(ICFCPage page)
		{
			return page == null ? null : GetMessageIndication(page.Id);
		}
	}
}
