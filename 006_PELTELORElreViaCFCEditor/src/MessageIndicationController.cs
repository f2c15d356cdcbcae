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

		/// <summary>
		/// True while the language model is updated (the indications are about to change).
		/// </summary>
		public bool DuringUpdateLanguageModel { get; set; }

		public event MessagesModifiedEventHandler MessagesModified;

		/// <summary>
		/// Puts new indications in place of the old ones.
		/// </summary>
		public void SetMessageIndications(IEnumerable<MessageIndication> indications)
		{
			_messageIndications.Clear();
			_messageIndications.AddRange(indications);
			if (MessagesModified != null)
				MessagesModified(this, EventArgs.Empty);
		}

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
