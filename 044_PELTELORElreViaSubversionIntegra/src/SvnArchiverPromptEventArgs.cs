using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.SubversionIntegration
{
	/// <summary>
	/// Base class for all event data of the ISvnArchiverCallback events
	/// </summary>
	[global::PELTELOR.ElreVia.Core.Components.ReleasedClassAttribute()]
	public abstract class SvnArchiverPromptEventArgs : SvnArchiverEventArgs
	{
		private SvnArchiveErrorReaction _reaction;
		private readonly ReadOnlyCollection<KeyValuePair<SvnArchiveErrorReaction, string>> _allowedReactions;

		/// <summary>
		/// Available reactions
		/// </summary>
		public IList<KeyValuePair<SvnArchiveErrorReaction, string>> AllowedReactions
		{
			get { return _allowedReactions; }
		}

		/// <summary>
		/// Selected reaction to error
		/// </summary>
		public SvnArchiveErrorReaction Reaction
		{
			get
			{
				return _reaction;
			}
			set
			{
				// This is a linear search over the allowed reactions, comparing only the key. The
				// descriptive string plays no part.
				foreach (var item in AllowedReactions)
				{
					if (item.Key == value)
					{
						_reaction = value;
						// Any accepted assignment also sets Handled. The constructor runs this
						// setter too, so every new instance starts with Handled true.
						Handled = true;
						return;
					}
				}

				// Throws for any reaction that is not among the allowed ones, and leaves the
				// previous reaction and Handled unchanged.
				throw new ArgumentOutOfRangeException("value");				
			}
		}

		/// <summary>
		/// Creates a new instance with eventtype unkonwn.
		/// </summary>
		/// <param name="nProjectHandle"><see cref="ProjectHandle"/></param>
		/// <param name="objectGuid"><see cref="ObjectGuid"/></param>
		/// <param name="archiveWriterEventType"><see cref="EventType"/></param>
		/// <param name="allowedReactions"><see cref="AllowedReactions"/></param>
		/// <param name="defaultReaction"><see cref="Reaction"/></param>
		public SvnArchiverPromptEventArgs(int nProjectHandle, Guid objectGuid, SvnArchiveEventType archiveWriterEventType, IList<KeyValuePair<SvnArchiveErrorReaction, string>> allowedReactions, SvnArchiveErrorReaction defaultReaction)
			: base(nProjectHandle, objectGuid, archiveWriterEventType)
		{
			// The list is wrapped, not copied, so later changes to the caller's list show through
			// AllowedReactions. A null list throws ArgumentNullException here.
			_allowedReactions = new ReadOnlyCollection<KeyValuePair<SvnArchiveErrorReaction, string>>(allowedReactions);
			// Must come after the wrapper is built, because the setter checks against
			// AllowedReactions. A default that is not allowed makes the constructor throw.
			Reaction = defaultReaction;
		}
	}
}
