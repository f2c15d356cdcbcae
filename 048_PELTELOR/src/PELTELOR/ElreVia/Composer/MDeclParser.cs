/*
 * Recursive-descent parser that turns the token stream of a module declaration into a syntax tree:
 * a MODULE name, optional IMPLEMENTED_BY and IMPORTS names, then a list of sections holding
 * definitions and nested sections, each section or entry optionally preceded by bracketed
 * modifiers. Tokens pass through a TokenFilter so sections and definitions can carry the comment
 * just before them. Errors go to the shared message list and list parsing continues past a failing
 * element; Parse returns null when this call recorded any error or input doesn't end after the
 * last section. Positions span each construct's first and last token.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
	public class MDeclParser
	{

		#region - Interface -

		public static IMDeclSyn2 Parse(ParserArgs args)
		{
			TokenFilter tokenComment = new TokenFilter(args.Tokens);
			ParserArgs preParseArgs = new ParserArgs(tokenComment, args.CreateSourcePos, args.Messages);
			// The list may hold the messages of earlier declarations: only this parse's errors count.
			int nMessagesBefore = args.Messages.Count;

			// Tracks the last token consumed at each stage so the module's position runs from
			// MODULE to the last name or section parsed.
			IMToken mLast = null;

			// Captured before MODULE is consumed and becomes the module's own comment.
			IMTokenComment commentBefore = null;
			if (tokenComment != null)
			{
				commentBefore = tokenComment.CommentBeforeCurrentToken;
			}

			// parse keyword module
			IMToken tFirst;
			if (!PH.ParseKeyword(preParseArgs, EMTokenType.eTT_MODULE, out tFirst))
			{
				return null;
			}
			// parse module name
			string moduleName;
			IMTokenId idBegin, idEnd;
			if (!PH.ParseQId(preParseArgs, Strings.Prs_Prod_ModuleName, out moduleName, out idBegin, out idEnd))
			{
				return null;
			}
			EntrySyn moduleNameN = new EntrySyn(moduleName, PH.CreatePos(preParseArgs, idBegin, idEnd), null);
			mLast = idEnd;

			// parse MDecl name
			EntrySyn mDeclN = null;
			string mDeclName;
			// IMPLEMENTED_BY and IMPORTS are optional but are checked in this order; either
			// keyword without a following name aborts the parse.
			if (PH.PeekTokenByType(preParseArgs, EMTokenType.eTT_IMPLEMENTED_BY))
			{
				preParseArgs.Tokens.Consume();

				if (!PH.ParseQId(preParseArgs, Strings.Prs_Prod_FBName, out mDeclName, out idBegin, out idEnd))
				{
					return null;
				}

				mDeclN = new EntrySyn(mDeclName, PH.CreatePos(preParseArgs, idBegin, idEnd), null);
				mLast = idEnd;
			}
			// parse imported module name
			EntrySyn importN = null;
			if (PH.PeekTokenByType(preParseArgs, EMTokenType.eTT_IMPORTS))
			{
				preParseArgs.Tokens.Consume();

				string importedModuleName;
				if (!PH.ParseQId(preParseArgs, Strings.Prs_Prod_ImportedModuleName, out importedModuleName, out idBegin, out idEnd))
				{
					return null;
				}

				importN = new EntrySyn(importedModuleName, PH.CreatePos(preParseArgs, idBegin, idEnd), null);
				mLast = idEnd;
			}

			// parse sec list
			IMToken tLast;
			// Section errors don't abort here; they are collected in the message list and checked
			// below against only this call's messages.
			IList<ISecSyn> secNs = ParseSecList(tokenComment, preParseArgs, out tLast);
			if (tLast != null)
			{
				mLast = tLast;
			}

			// check for errors
			if (ContainsError(preParseArgs.Messages.Skip(nMessagesBefore)))
			{
				return null;
			}
			// check for eoi
			if ( !PH.ParseEOI(preParseArgs))
			{
				return null;
			}

			MDeclSyn2 module = new MDeclSyn2(moduleNameN, commentBefore, mDeclN, importN, secNs, PH.CreatePos(preParseArgs, tFirst, mLast));
			

			return module;
		}

		/// <summary>
		/// Only messages of error severity count, so warnings never make a parse fail.
		/// </summary>
		public static bool ContainsError(IEnumerable<IMsg> msgs)
		{
			return Fun.Exists(msgs, delegate(IMsg msg) { return msg.Severity == ELogSeverity.eLS_ERROR; });
		}

		#endregion

		#region - Implementation -

		/// <summary>
		/// Parses sections recursively until end of input; a token that starts neither SEC nor '['
		/// nor end of input yields one error and ends the list. A failed section is left out but
		/// later ones are still parsed, and tLast is taken from the latest section that reported a
		/// last token.
		/// </summary>
		static IList<ISecSyn> ParseSecList(TokenFilter tokenComment, ParserArgs args, out IMToken tLast)
		{
			tLast = null;
			if (PH.PeekTokenByType(args, EMTokenType.eTT_SEC) || PH.PeekOP(args, "["))
			{
				IMToken tFirstModifier;
				IMTokenComment commentBeforeModifiers = tokenComment.CommentBeforeCurrentToken;
				IList<string> modifierNames = ParseModifiers(args, out tFirstModifier);
				ISecSyn secN = ParseSecN(tokenComment, args, modifierNames, tFirstModifier, commentBeforeModifiers, out tLast);

				IMToken tLastInList;
				IList<ISecSyn> secNs = ParseSecList(tokenComment, args, out tLastInList);
				if (tLastInList != null)
				{
					tLast = tLastInList;
				}

				List<ISecSyn> result = new List<ISecSyn>();
				if (secN != null)
				{
					result.Add(secN);
				}
				result.AddRange(secNs);

				return result;
			}
			else if (PH.IsEOI(args))
			{
				return new ISecSyn[] { };
			}
			else
			{
				IMToken token = args.Tokens.Peek();
				string stMsg = String.Format(Strings.Err_Prs_ExpectedSecOrEOI_1, token);
				PH.Error(args, stMsg, token);
				return new ISecSyn[] { };
			}
		}

		/// <summary>
		/// On '[' the modifier list is read and the '[' token returned so the construct's position
		/// starts there; if ']' is missing the modifiers are discarded and an empty list returned.
		/// </summary>
		static IList<string> ParseModifiers(ParserArgs args, out IMToken tFirst)
		{
			if (PH.PeekOP(args, "["))
			{
				tFirst = args.Tokens.Peek();
				args.Tokens.Consume();
				IList<string> modifiers = ParseModifierList(args);
				if (!PH.ParseOP(args, "]"))
				{
					return new List<string>();
				}
				return modifiers;
			}
			else
			{
				tFirst = null;
				return new List<string>();
			}
		}

		/// <summary>
		/// Parses the comma-separated names tail first, so a duplicate is caught at its earlier
		/// occurrence: for [a, b, A] the tail yields [b, A], 'a' equals 'A' ignoring case, an error
		/// is reported at 'a' and the result is [b, A].
		/// </summary>
		static IList<string> ParseModifierList(ParserArgs args)
		{
			string stFirstName;
			IMTokenId tFirstNameFirst;
			IMTokenId tFirstNameLast;
			if (!PH.ParseQId(args, Strings.Prs_Prod_Modifier, out stFirstName, out tFirstNameFirst, out tFirstNameLast))
			{
				return new List<string>();
			}
			List<string>  result = new List<string>();
			if (PH.PeekOP(args, ","))
			{
				args.Tokens.Consume();
				IList<string> otherModifiers = ParseModifierList(args);
				if (Fun.Exists(otherModifiers, delegate(string stMod) { return GenH.StrEqCI(stFirstName, stMod); }))
				{
					string stMsg = String.Format(Strings.Err_Prs_DuplicateModifier_1, stFirstName);
					PH.Error(args, stMsg, PH.RangePos(tFirstNameFirst, tFirstNameLast));
				}
				else
				{
					result.Add(stFirstName);
				}
				result.AddRange(otherModifiers);
			}
			else
			{
				result.Add(stFirstName);
			}
			return result;
		}

		static ISecSyn ParseSecN(TokenFilter tokenComment, ParserArgs args, IList<string> modifiers, IMToken tFirst, IMTokenComment commentBeforeModifiers, out IMToken tLast)
		{
			tLast = null;

            string stSecName;
			IMToken tSec;
			// The comment has to be read before SEC or its modifiers are consumed; afterwards it
			// would belong to the next token.
			IMTokenComment commentBefore = tokenComment.CommentBeforeCurrentToken ?? commentBeforeModifiers;
			if (!PH.ParseKeyword(args, EMTokenType.eTT_SEC, out tSec)
				|| !PH.ParseQId(args, Strings.Prs_Prod_SecName, out stSecName)
				|| !ParseSecTarget(args, out string stSecTarget))
			{
				return null;
			}

			if (tFirst == null)
			{
				tFirst = tSec;
			}
			// Entries may be definitions or nested sections; the section is built only when
			// END_SEC follows them.
			IList<IEntrySyn> entryNs = ParseEntryList(tokenComment, args);
			if (!PH.ParseKeyword(args, EMTokenType.eTT_END_SEC, out tLast))
			{
				return null;
			}
            return new SecSyn(modifiers, stSecName, stSecTarget, entryNs, PH.CreatePos(args, tFirst, tLast), commentBefore);
		}

		/// <summary>
		/// The target is optional; after a ':' operator a name is required, and without the
		/// operator stSecTarget stays empty.
		/// </summary>
		private static bool ParseSecTarget(ParserArgs args, out string stSecTarget)
		{
			stSecTarget = "";
			if (PH.PeekTokenByType(args, EMTokenType.eTT_OP) && ((IMTokenOp) args.Tokens.Peek()).Operator == ":")
			{
				args.Tokens.Consume();
				return PH.ParseQId(args, Strings.Prs_Prod_SecTarget, out stSecTarget);
			}
			return true;
		}

		/// <summary>
		/// Entries start with a name, SEC or '['; a failed entry is dropped and the remaining
		/// entries are still parsed.
		/// </summary>
		static IList<IEntrySyn> ParseEntryList(TokenFilter tokenComment, ParserArgs args)
		{
			if (PH.PeekTokenByTypes(args, EMTokenType.eTT_ID, EMTokenType.eTT_SEC)
				|| PH.PeekOP(args, "["))
			{
				IMToken tFirstModifier;
				IMTokenComment commentBeforeModifiers = tokenComment.CommentBeforeCurrentToken;
				IList<string> modifierNames = ParseModifiers(args, out tFirstModifier);
				
                IEntrySyn entryN = ParseEntryN(tokenComment, args, modifierNames, tFirstModifier, commentBeforeModifiers);
				IList<IEntrySyn> entryNs = ParseEntryList(tokenComment, args);
				
				if (entryN == null)
				{
					return entryNs;
				}
				else
				{
					List<IEntrySyn> result = new List<IEntrySyn>(1 + entryNs.Count);
                    result.Add(entryN);
					result.AddRange(entryNs);
					return result;
				}
			}
			else
			{
				return new List<IEntrySyn>();
			}
		}

		/// <summary>
		/// Chooses by the token after any modifiers; the error branch is reached when modifiers are
		/// followed by neither a name nor SEC, and it reports at the current line and column when
		/// no token is left.
		/// </summary>
		static IEntrySyn ParseEntryN(TokenFilter tokenComment, ParserArgs args, IList<string> modifiers, IMToken tFirst, IMTokenComment commentBeforeModifiers)
		{
			IEntrySyn result;

			if (PH.PeekTokenByType(args, EMTokenType.eTT_ID))
			{
                result = ParseDefN(tokenComment, args, modifiers, tFirst, commentBeforeModifiers);
			}
			else if (PH.PeekTokenByType(args, EMTokenType.eTT_SEC))
			{
				IMToken tLast;
                result = ParseSecN(tokenComment, args, modifiers, tFirst, commentBeforeModifiers, out tLast);
            }
			else
			{
				if (args.Tokens.HasToken)
				{
					IMToken token = args.Tokens.Peek();
					string stMsg = String.Format(Strings.Err_Prs_ExpectedDefOrSec_1, token);
					PH.Error(args, stMsg, token);
				}
				else
				{
					string stMsg = Strings.Err_Prs_ExpectedDefOrSec;
					PH.Error(args, stMsg, args.Tokens.CurrentLine, args.Tokens.CurrentColumn, 0);
				}
				result = null;
			}
			return result;
		}

		static IEntrySyn ParseDefN(TokenFilter tokenComment, ParserArgs args, IList<string> modifiers, IMToken tFirst, IMTokenComment commentBeforeModifiers)
		{
			string stDefName;
			IMTokenId tNameFirst, tNameLast;
			IMTokenComment commentBefore = tokenComment.CommentBeforeCurrentToken ?? commentBeforeModifiers;
			if (!PH.ParseQId(args, Strings.Prs_Prod_DefName, out stDefName, out tNameFirst, out tNameLast))
			{
				return null;
			}

			if (tFirst == null)
			{
				tFirst = tNameFirst;
			}

			// Without ':=' the definition gets an empty initializer list rather than null.
			IList<IMToken> initializers = null;
			if (PH.PeekOP(args, ":="))
			{
				args.Tokens.Consume();
				initializers = PH.ParseVals(args);
			}
			else
			{
				initializers = new List<IMToken>();
			}

			IMToken tSemicolon;
			// A definition must end with a semicolon; its position spans from the first modifier,
			// or the name, to that semicolon.
			if (!PH.ParseTokenWithType<IMToken>(args, Strings.Prs_Prod_Semicolon, EMTokenType.eTT_SEMIKOLON, out tSemicolon))
			{
				return null;
			}

            return new DefSyn(modifiers, stDefName, initializers, PH.CreatePos(args, tFirst, tSemicolon), commentBefore);
		}

		#endregion

	}
}
