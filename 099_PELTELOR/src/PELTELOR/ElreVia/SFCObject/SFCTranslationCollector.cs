/*
 * Walks an SFC element tree and collects translatable texts into one list of strings, filtered by
 * the LocalizationContent flags given at construction. The visit methods recurse through branches,
 * segments, steps, action associations and macros, and each element's name is scanned through Add.
 * Its remaining attributes go through ProcessAttributes, where an element's comment attribute is
 * routed apart from the others. Add runs each text through the language model scanner and keeps
 * only comment and string-like tokens whose flag is set.
 */
namespace PELTELOR.ElreVia.SFCObject
{
	using System.Collections.Generic;

	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.ProjectLocalization;
	using PELTELOR.ElreVia.Utilities;

	/// <summary>
	/// <see cref="ISFCElementVisitor"/> for SFC object to sample all information.
	/// <seealso cref="ISFCImplementationObject"/>
	/// </summary>
	/// <exclude/>
	internal class SFCTranslationCollector : ISFCElementVisitor
	{
		private ISFCImplementationObject _impl;
		private LocalizationContent _content;

		/// <summary>
		/// Shared by all visits and returned as-is by Result, so entries accumulate over every
		/// Accept call on this instance.
		/// </summary>
		private LList<string>	_texts = new LList<string>();

		public SFCTranslationCollector(ISFCImplementationObject impl, LocalizationContent content)
		{
			_impl = impl;
			_content = content;
		}

		/// <summary>Gets the collected blocks.</summary>
		public IList<string> Result
		{
			get { return _texts; }
		}

		#region Process

		/// <summary>
		/// The text is always scanned by Add, so a name is never added whole, only the comments and
		/// literals found inside it.
		/// </summary>
		private void Process(ISFCElement element, ISFCAttribute attribute)
		{
			Add(attribute.Value.Value);
		}

		private void Process(ISFCAttribute attribute)
		{
			// An attribute is the element's comment when its parent, found through IdParent, has a
			// comment with the same AttributeId; such text is added whole without scanning, and
			// only under AllComments. If no parent element is found, the text falls through to
			// Add.
			ISFCElement element = _impl.FindItem(attribute.IdParent) as ISFCElement;
			if (element != null && element.Comment.AttributeId == attribute.AttributeId)
			{
				// Comment!
				if (_content.HasFlag(LocalizationContent.AllComments))
					_texts.Add(attribute.Value.Value);
				return;
			}
			
			Add(attribute.Value.Value);
		}

		private void Add(string stText)
		{
			if (!string.IsNullOrEmpty(stText))
			{
				IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stText, false, false, false, false);
				IToken token;
				while (scanner.GetNext(out token) != TokenType.Eof)
				{
					switch (token.Type)
					{
					// Tokens of other types, such as identifiers, are skipped; for example, a text
					// holding one string literal and one comment yields one entry per token whose
					// flag is set.
					case TokenType.Comment:
						if (_content.HasFlag(LocalizationContent.Comments))
							_texts.Add((scanner.GetTokenText(token)));
						break;
					case TokenType.LiteralString:
					// Error and unprocessable-string tokens are kept under the same StringLiterals
					// flag as ordinary literals.
					case TokenType.Error:
					case TokenType.UnprocessableString:
						if (_content.HasFlag(LocalizationContent.StringLiterals))
							_texts.Add((scanner.GetTokenText(token)));
						break;
					}
				}
			}
		}

		/// <summary>
		/// Exclusion uses IndexOf, so attributes already handed to Process(element, attribute) are
		/// not collected twice; a null excludes array excludes nothing.
		/// </summary>
		private void ProcessAttributes(ISFCElement element, params ISFCAttribute[] excludes)
		{
			LList<ISFCAttribute>	exc = new LList<ISFCAttribute>();

			if (excludes != null)
				exc.AddRange(excludes);

			foreach(ISFCAttribute attr in element.Attributes)
			{
				if (exc.IndexOf(attr) < 0)
					Process(attr);
			}
		}

		#endregion

		#region ISFCElementVisitor Members

		/// <summary>Visits the branch item.</summary>
		/// <param name="sfcbranch">Calling <see cref="ISFCBranch"/> item.</param>
		public void VisitBranch(ISFCBranch sfcbranch)
		{
			// Only a parallel branch has its name scanned first and excluded; for any other branch
			// every attribute goes through Process(attribute).
			if (sfcbranch.Parallel)
			{
				Process(sfcbranch, sfcbranch.Name);
				ProcessAttributes(sfcbranch, sfcbranch.Name);
			}
			else
				ProcessAttributes(sfcbranch);

			for (int i = 0; i < sfcbranch.SegmentCount; i++)
				sfcbranch.GetSegment(i).Accept(this);
		}

		/// <summary>Visits the transition item.</summary>
		/// <param name="sfctrans">Calling <see cref="ISFCTransition"/> item.</param>
		public void VisitTransition(ISFCTransition sfctrans)
		{
			Process(sfctrans, sfctrans.Name);
			ProcessAttributes(sfctrans, sfctrans.Name);
		}

		/// <summary>Visits the segment item.</summary>
		/// <param name="sfcsegment">Calling <see cref="ISFCSegment"/> item.</param>
		public void VisitSegment(ISFCSegment sfcsegment)
		{
			for (int i = 0; i < sfcsegment.ElementCount; i++)
				sfcsegment.GetElement(i).Accept(this);
		}

		/// <summary>Visits the step item.</summary>
		/// <param name="sfcstep">Calling <see cref="ISFCStep"/> item.</param>
		public void VisitStep(ISFCStep sfcstep)
		{
			Process(sfcstep, sfcstep.Name);
			ProcessAttributes(sfcstep, sfcstep.Name);

			for (int i = 0; i < sfcstep.ActionCount; i++)
				sfcstep.GetActionAssociation(i).Accept(this);
		}

		/// <summary>Visits the actionassociation item.</summary>
		/// <param name="sfcaa">Calling <see cref="ISFCActionAssociation"/> item.</param>
		public void VisitActionAssociation(ISFCActionAssociation sfcaa)
		{
			// Qualifier and name are both scanned and then excluded from the attribute pass.
			Process(sfcaa, sfcaa.Qualifier);
			Process(sfcaa, sfcaa.Name);
			ProcessAttributes(sfcaa, sfcaa.Qualifier, sfcaa.Name);
		}

		/// <summary>Visits the jump item.</summary>
		/// <param name="sfcjump">Calling <see cref="ISFCJump"/> item.</param>
		public void VisitJump(ISFCJump sfcjump)
		{
			Process(sfcjump, sfcjump.Name);
			ProcessAttributes(sfcjump, sfcjump.Name);
		}

		/// <summary>Visits the macro item.</summary>
		/// <param name="sfcmacro">Calling <see cref="ISFCMacro"/> item.</param>
		public void VisitMacro(ISFCMacro sfcmacro)
		{
			Process(sfcmacro, sfcmacro.Name);
			ProcessAttributes(sfcmacro, sfcmacro.Name);

			// The macro's own texts are added before those of its inner segment, so they precede
			// them in Result.
			sfcmacro.GetSegment().Accept(this);
		}

		#endregion
	}
}
