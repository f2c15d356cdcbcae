/*
 * Keeps a variable-declaration text in a text document and edits it. Declare validates a
 * declaration, looks for a VAR block with the same scope and flags, and inserts the formatted
 * declaration before that block's END_VAR; if no such block exists, it appends a new block at the
 * end of the text. RemoveDeclaration and ReplaceDeclaration tokenize the text to find one
 * variable's span, and ReplaceDeclaration reinserts at the offset the removal returns. Positions
 * from search, replace and content queries are split into a line id and an in-line offset, then
 * resolved against the document's current lines. Refactoring, localization and generic extension
 * calls go to environment services, and refactoring write references also become Declare or
 * RemoveDeclaration calls.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.STSnippetProvider;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Refactoring;
using System.Collections;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ProjectLocalization;
using System.Linq;


namespace PELTELOR.ElreVia.VarDeclObject
{
	#region Class VarDeclObject

	/// <summary>
	/// The class implementing the IVarDeclObject interface.
	/// </summary>
	[TypeGuid("{A9ED5B7E-75C5-4651-AF16-D2C27E98CB94}")]
	[StorageVersion("3.3.0.0")]
	public class VarDeclObject 
		: GenericObject2, ITextVarDeclObject, IFindReplace2, IVarDeclObject2, IGenericInterfaceExtensionProvider, ISupportRefactoring, ISupportLocalization
	{

		#region constructor / destructor

		/// <summary>
		/// Each instance gets its own text document and the optional extension provider. If the
		/// provider comes back null, the event methods later throw NotSupportedException instead of
		/// forwarding.
		/// </summary>
		public VarDeclObject()
			: base()
		{
			_textDocument = APEnvironment.CreateTextDocument();
			_baseGenericInterfaceExtensionProvider = APEnvironment.TryCreateGenericInterfaceExtensionProviderImpl();
		}

		#endregion

		#region Public Methods

        #region IVarDeclObject

		public IObject OwnerObject
		{
			get { return _ownerObject; }
			// Assigning null keeps the document's current unique id generator; only a non-null
			// owner replaces it with the owner's generator.
			set
			{
				_ownerObject = value;

				// synchonize the text document unique id generator with the new owner object's one:
				if(_ownerObject != null)
					_textDocument.SetUniqueIdGenerator(_ownerObject.UniqueIdGenerator);
			}
		}

		/// <summary>
		/// Serialized under the name TextDocument and copied deeply on duplication, so a duplicate
		/// edits its own text rather than this instance's.
		/// </summary>
		[DefaultSerializationAttribute("TextDocument")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private ITextDocument _textDocument;

		/// <summary>
		/// Null when the environment offers no provider; RaiseEvent, AttachToEvent and
		/// DetachFromEvent test this before forwarding.
		/// </summary>
		private readonly IGenericInterfaceExtensionProvider _baseGenericInterfaceExtensionProvider;

		public ITextDocument TextDocument
		{
			get { return _textDocument; }
		}

		/// <summary>
		/// The scanner is created over an empty string with all four flags set and is passed to the
		/// snippet provider together with the document, which supplies the actual text.
		/// </summary>
		public string GetDeclarationSnippet()
		{
			// text document without filter provider should work fine:
			IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(string.Empty, true, true, true, true);
			Debug.Assert(scanner != null);

			ISTSnippetProvider snippetProvider = APEnvironment.CreateSTSnippetProvider();
			Debug.Assert(snippetProvider != null);

			return snippetProvider.GetLanguageModelSnippet(_textDocument, scanner);
		}

		public string GetImplementationSnippet()
		{
			return null;
		}

		/// <summary>
		/// The line id part is looked up in the document and the zero-based index is shown
		/// one-based, so a line at index 4 is reported as 5. The offset part is ignored, and an id
		/// no longer in the document gives null.
		/// </summary>
		public string GetPositionText(long nPosition)
		{
			Debug.Assert(_textDocument != null);

			long nLine;
			short nOffset;
			PositionHelper.SplitPosition(nPosition, out nLine, out nOffset);
			int nLineIndex = _textDocument.FindLineById(nLine);

			if(nLineIndex >= 0)
				return string.Format(
					APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Position"), 
					nLineIndex + 1);

			return null;
		}

		/// <summary>
		/// Resolves a position and length to text and may rewrite both ref arguments to the span it
		/// returns. A length of zero picks the word under the offset or the whole line. A positive
		/// length reads forward from the offset, and a negative one reads backward by its
		/// magnitude. Any exception from the document yields null.
		/// </summary>
		public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
		{
			long nLine;
			short nOffset;
			PositionHelper.SplitPosition(nPosition, out nLine, out nOffset);

			Debug.Assert(_textDocument != null);
			int nLineIndex = _textDocument.FindLineById(nLine);

			if(nLineIndex < 0)
				return null;

			try
			{
				// correct nLength and nPosition:
				if(nLength == 0)
				{
					if(bWord)
					{
						// word under position:
						string stLine = _textDocument.GetLineText(nLineIndex);
						// An offset at or past the line end has no character under it, so no word
						// is returned.
						if(string.IsNullOrEmpty(stLine) || nOffset >= stLine.Length)
							return null;

						int nWordStart = TextUtilities.FindWordStart(stLine, (int)nOffset);
						// The end search starts one past the offset. nLength then becomes nWordEnd
						// - nWordStart, so on return nPosition and nLength describe exactly the
						// substring returned.
						int nWordEnd = TextUtilities.FindWordEnd(stLine, nOffset + 1);

						nPosition = PositionHelper.CombinePosition(nLine, (short)nWordStart);
						nLength = nWordEnd - nWordStart;
						return stLine.Substring(nWordStart, nLength);
					}
					else
					{
						// whole line:
						nPosition = PositionHelper.CombinePosition(nLine, (short)0);
						nLength = _textDocument.GetLineLength(nLineIndex);
						return _textDocument.GetLineText(nLineIndex);
					}
				}
				else
				{
					if(nLength > 0)
					{
						// maybe shortened by wildcard:
						return _textDocument.GetText(_textDocument.GetLineStartOffset(nLineIndex) + nOffset, nLength);
					}
					else
					{
						// A negative length means the span ends at the offset: offset 10 with
						// nLength -4 reads four characters starting at line start + 6.
						return _textDocument.GetText(
							_textDocument.GetLineStartOffset(nLineIndex) + nOffset + nLength, 
							-nLength);
					}
				}
			}
			catch
			{
				return null;
			}
		}

        #endregion

        #region IVarDeclObject2

		public void Declare(IVarDeclaration declaration)
		{
			DeclareInternal(declaration, -1);
		}

		/// <summary>
		/// A proposed offset of -1 means no preferred spot. Every check runs before any text
		/// changes, so a failed check throws AutoDeclareException and leaves the document as it
		/// was.
		/// </summary>
		private void DeclareInternal(IVarDeclaration declaration, int nProposedInsertOffset)
		{//throws
			if(declaration == null)
				throw new ArgumentNullException("declaration");

			ThrowIfFailed(CheckScope(declaration));
			ThrowIfFailed(CheckName(declaration));
			ThrowIfFailed(CheckType(declaration));
			ThrowIfFailed(CheckObject(declaration));
			ThrowIfFailed(CheckInitValue(declaration));
			ThrowIfFailed(CheckAddress(declaration));

			// determine declaration microblock:
			int nInsertPosition = FindInsertPosition(declaration, nProposedInsertOffset);

			// add declaration:
			string stNewDecl;
			// A non-negative position lies inside a matching block, so only the declaration line
			// is inserted. Otherwise a whole block with its header and END_VAR is appended. The
			// new text is indented only when no offset was proposed.
			if (nInsertPosition >= 0)
			{
				// add as new microblock in existing block:
				stNewDecl = GetDeclString(declaration, false, nProposedInsertOffset < 0);
				// insert variable declaration
				_textDocument.Insert(nInsertPosition, stNewDecl);
			}
			else
			{
				// add variable block:
				stNewDecl = GetDeclString(declaration, true, nProposedInsertOffset < 0);
				_textDocument.Insert(_textDocument.Length, stNewDecl);
			}
		}

		/// <summary>
		/// Returns a localized error message for the named property, or null when the value is
		/// acceptable. Property names are compared case-sensitively, and an unrecognized name
		/// throws ArgumentException.
		/// </summary>
		public string CheckVarDeclaration(IVarDeclaration declaration, string stProperty)
		{
			if (declaration == null)
				throw new ArgumentNullException("declaration");
			if (stProperty == null)
				throw new ArgumentNullException("stProperty");

			if(stProperty == "Scope")
				return CheckScope(declaration);

			else if(stProperty == "Name")
				return CheckName(declaration);

			else if(stProperty == "Type")
				return CheckType(declaration);

			else if(stProperty == "InitValue")
				return CheckInitValue(declaration);

			else if(stProperty == "Address")
				return CheckAddress(declaration);

			else if(stProperty == "Comment")
				return CheckComment(declaration);

			else if(stProperty == "Flags")
				return CheckFlags(declaration);

			else
				throw new ArgumentException("Invalid property name.", "stProperty");
		}

		/// <summary>
		/// Scans up to the first identifier and notes whether a function, function block, program,
		/// type, method, property or action keyword came before it. If one did, that identifier is
		/// taken as the header name and replaced in place with the owner's current meta name.
		/// OwnerObject and its MetaObject must then be set.
		/// </summary>
		public void HandleRenamed()
		{
			Debug.Assert(_textDocument != null);

			// if _textDocumentis a declaration of an implementation, update it 
			// after a renaming of the whole declaration object:
			IToken token;
			IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(_textDocument.Text, false, false, false, false);
			Debug.Assert(scanner != null);
			scanner.AllowMultipleUnderlines = true;

			// get whole declaration:
			bool bIsImplementation = false;
			// Keywords before the name only set the flag. The loop stops at the first identifier
			// or at the end of the text; at the end, token is no longer an identifier and nothing
			// is rewritten.
			while (scanner.GetNext(out token) != TokenType.Null)
				if (token.Type == TokenType.Operator)
					switch (scanner.GetOperator(token))
					{
						case Operator.Function:
						case Operator.FunctionBlock:
						case Operator.Program:
						case Operator.Type:
						case Operator.Method:
						case Operator.Property:
						case Operator.Action:
							bIsImplementation = true;
							continue;

						default:
							continue;
					}
				else if (token.Type == TokenType.Identifier)
					break;

			// update implementation header:
			if (bIsImplementation && token.Type == TokenType.Identifier)
			{
				Debug.Assert(OwnerObject != null);
				Debug.Assert(OwnerObject.MetaObject != null);
				// get new name with qualifiers:
				string stNewName = OwnerObject.MetaObject.Name;
				// remove old header:
				_textDocument.Remove(token.SourceOffset, (int)token.Length);
				// add new header:
				_textDocument.Insert(token.SourceOffset, stNewName);
			}
		}

		/// <summary>
		/// True only when a declaration for that identifier was found and removed.
		/// </summary>
		public bool RemoveDeclaration(string stIdentifier)
		{
			return RemoveDeclarationInternal(stIdentifier) >= 0;
		}

		/// <summary>
		/// Returns the offset where a replacement should go, or -1 when nothing was removed. The
		/// name is matched case-insensitively and must be followed by a colon, At or comma
		/// operator. The start walks back to the token after the previous operator, and the end
		/// walks forward to the semicolon plus any comment on the same line.
		/// </summary>
		private int RemoveDeclarationInternal(string stIdentifier)
		{
			// insert tokens into array:
			IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(TextDocument.Text, true, false, false, false);
			List<IToken> tokens = new List<IToken>();
			IToken token;
			while (scanner.GetNext(out token) != TokenType.Null)
				tokens.Add(token);

			// search declaration name:
			int nName = -1;
			// Stops one short of the last token because each candidate needs a following token to
			// inspect.
			for (int i = 0; i < tokens.Count - 1; ++i)
			{
				if (
					tokens[i].Type == TokenType.Identifier &&
					string.Equals(scanner.GetIdentifier(tokens[i]), stIdentifier, StringComparison.OrdinalIgnoreCase) &&
					tokens[i + 1].Type == TokenType.Operator &&
					(
						scanner.GetOperator(tokens[i + 1]) == Operator.Colon ||
						scanner.GetOperator(tokens[i + 1]) == Operator.At ||
						scanner.GetOperator(tokens[i + 1]) == Operator.Comma
					)
				)
				{
					nName = i;
					break;
				}
			}

			// return if invalid name:
			if (nName < 0)
				return -1;

			// search declaration start position:
			bool bStartMultiple = false;
			int nStart = -1;
			// Walking backward, a comma marks a shared name list and the walk goes on. The first
			// other operator ends the walk, and the declaration starts at the next token. If a
			// comment sits on that operator's line, it starts at the token after the comment, so
			// in 'VAR // x' followed by 'a : INT;' the start is 'a'.
			for (int i = nName; i >= 0; --i)
				if (tokens[i].Type == TokenType.Operator)
					if (scanner.GetOperator(tokens[i]) == Operator.Comma)
						bStartMultiple = true;
					else if (i + 2 < tokens.Count && tokens[i + 1].Type == TokenType.Comment && tokens[i].SourceLine == tokens[i + 1].SourceLine)
					{
						nStart = tokens[i + 2].SourceOffset;
						break;
					}
					else if (i +1 < tokens.Count)
					{
						nStart = tokens[i + 1].SourceOffset;
						break;
					}

			// return if no start position was found:
			if (nStart < 0)
				return -1;

			// search declaration end position:
			int nEnd = -1;
			bool bEnd = false;
			// Commas before the colon or At operator also mark a shared list; commas after it
			// belong to the type or init value and are ignored. The first semicolon fixes the end.
			for (int i = nName; i < tokens.Count; ++i)
			{
				if (tokens[i].Type == TokenType.Operator)
					switch (scanner.GetOperator(tokens[i]))
					{
						case Operator.Comma:
							if (!bEnd)
								bStartMultiple = true;
							break;

						case Operator.Colon:
						case Operator.At:
							bEnd = true;
							break;

						case Operator.Semicolon:
							// check for comment at the end of the line:
							if (i + 1 < tokens.Count && tokens[i + 1].Type == TokenType.Comment && tokens[i].SourceLine == tokens[i + 1].SourceLine)
							{
								nEnd = tokens[i + 1].SourceOffset + tokens[i + 1].Length;
							}
							else
								nEnd = tokens[i].SourceOffset + tokens[i].Length;
							break;
					}

				if (nEnd >= 0)
					break;
			}

			// return if no end position was found:
			if (nEnd < 0)
				return -1;

			// In a shared list only the name is cut, together with the comma after it or, failing
			// that, the comma before it. For 'a, b : INT;', removing 'a' cuts 'a,' and removing
			// 'b' cuts ', b'. The statement start found above is still returned, so a replacement
			// lands where the statement began.
			if (bStartMultiple)
			{
				int nOldStartOffset = nStart;

				// extend start position to microblock start:
				nStart = tokens[nName].SourceOffset;
				// search preceeding microblock starting comma:
				if (nName + 1 < tokens.Count && tokens[nName + 1].Type == TokenType.Operator &&
					scanner.GetOperator(tokens[nName + 1]) == Operator.Comma)
				{
					nEnd = tokens[nName + 1].SourceOffset + tokens[nName + 1].Length;
				}
				else if (nName > 0 && tokens[nName - 1].Type == TokenType.Operator &&
					scanner.GetOperator(tokens[nName - 1]) == Operator.Comma)
				{
					nEnd = nStart + tokens[nName].Length;
					nStart = tokens[nName - 1].SourceOffset;
				}
				else
				{
					nEnd = nStart + tokens[nName].Length;
				}

				// remove:
				TextDocument.Remove(nStart, nEnd - nStart);
				return nOldStartOffset;
			}
			else
			{
				// remove:
				TextDocument.Remove(nStart, nEnd - nStart);
				return nStart;
			}
		}

		/// <summary>
		/// Returns false and changes nothing when the name is not found. Otherwise the new
		/// declaration is offered the returned offset. If that offset lies inside a block with the
		/// same scope and flags, it is inserted there unindented; otherwise the usual block search
		/// applies. Validation in DeclareInternal runs after the removal.
		/// </summary>
		public bool ReplaceDeclaration(string stIdentifier, IVarDeclaration declaration)
		{
			// remove identifier:
			int nStart = RemoveDeclarationInternal(stIdentifier);
			if (nStart < 0)
				// name not found:
				return false;

			// declare after identifier:
			DeclareInternal(declaration, nStart);

			return true;
		}

        #endregion

        #region IGenericInterfaceExtensionProvider

		/// <summary>
		/// RaiseEvent, AttachToEvent and DetachFromEvent all delegate to the environment's provider
		/// when one was created at construction, and throw NotSupportedException when none was.
		/// </summary>
		public void RaiseEvent(string stEvent, XmlDocument eventData)
		{
			// forward to base class, if available:
			if (_baseGenericInterfaceExtensionProvider != null)
				_baseGenericInterfaceExtensionProvider.RaiseEvent(stEvent, eventData);
			else
				throw new NotSupportedException();
		}

		public void AttachToEvent(string stEvent, GenericEventDelegate callback)
		{
			// forward to base class, if available:
			if (_baseGenericInterfaceExtensionProvider != null)
				_baseGenericInterfaceExtensionProvider.AttachToEvent(stEvent, callback);
			else
				throw new NotSupportedException();
		}

		public void DetachFromEvent(string stEvent, GenericEventDelegate callback)
		{
			// forward to base class, if available:
			if (_baseGenericInterfaceExtensionProvider != null)
				_baseGenericInterfaceExtensionProvider.DetachFromEvent(stEvent, callback);
			else
				throw new NotSupportedException();
		}

		/// <summary>
		/// Reports only GetSearchableTextBlocks as available, the one name CallFunction acts on.
		/// </summary>
		public bool IsFunctionAvailable(string stFunction)
		{
			if (stFunction == null)
				throw new ArgumentNullException("stFunction");

			if (stFunction == "GetSearchableTextBlocks")
				return true;

			return false;
		}

		/// <summary>
		/// The input root must have nPosition and nLength child elements, parsed as long and int; a
		/// missing element or non-numeric text throws. The output root is &lt;Output&gt; with one
		/// &lt;SearchableTextBlock&gt; per block, each with optional &lt;Text&gt;,
		/// &lt;PositionIds&gt; and &lt;PositionOffsets&gt; children. Any other function name
		/// returns an empty &lt;Output&gt;.
		/// </summary>
		public XmlDocument CallFunction(string stFunction, XmlDocument functionData)
		{
			if (stFunction == null)
				throw new ArgumentNullException("stFunction");
			if (functionData == null)
				throw new ArgumentNullException("functionData");

			XmlDocument outputData = new XmlDocument();
			outputData.AppendChild(outputData.CreateElement("Output"));

			if (stFunction == "GetSearchableTextBlocks")
			{
				long nPosition = long.Parse(functionData.DocumentElement["nPosition"].InnerText);
				int nLength = int.Parse(functionData.DocumentElement["nLength"].InnerText);

				SearchableTextBlock[] result = GetSearchableTextBlocks(nPosition, nLength);
				if (result != null)
				{
					foreach (SearchableTextBlock block in result)
					{
						// create searchable text block element:
						XmlElement blockElement = outputData.CreateElement("SearchableTextBlock");
						outputData.DocumentElement.AppendChild(blockElement);

						if (block.Text != null)
						{
							// create <Text> element:
							XmlElement textElement = outputData.CreateElement("Text");
							blockElement.AppendChild(textElement);
							textElement.InnerText = block.Text;
						}
						if (block.PositionIds != null)
						{
							// create <PositionIds> element:
							XmlElement positionIdsElement = outputData.CreateElement("PositionIds");
							blockElement.AppendChild(positionIdsElement);

							// create each <PositionId> element:
							foreach (long nPositionId in block.PositionIds)
							{
								XmlElement positionIdElement = outputData.CreateElement("PositionId");
								positionIdsElement.AppendChild(positionIdElement);
								positionIdElement.InnerText = nPositionId.ToString();
							}
						}
						if (block.PositionOffsets != null)
						{
							// create <PositionOffsets> element:
							XmlElement positionOffsetsElement = outputData.CreateElement("PositionOffsets");
							blockElement.AppendChild(positionOffsetsElement);

							// create each <PositionOffset> element:
							foreach (int nPositionOffset in block.PositionOffsets)
							{
								XmlElement positionOffsetElement = outputData.CreateElement("PositionOffset");
								positionOffsetsElement.AppendChild(positionOffsetElement);
								positionOffsetElement.InnerText = nPositionOffset.ToString();
							}
						}
					}
				}
			}

			return outputData;
		}

        #endregion

        #region ISearchableTextSource / IFindReplace2

		/// <summary>
		/// Returns the whole text as one block. The two arrays pair each line's id with that line's
		/// start offset at the same index.
		/// </summary>
		public SearchableTextBlock[] GetSearchableTextBlocks()
		{
			// all text document lines:
			int nLines = this.TextDocument.LineCount;
			// use base class position id method:
			SearchableTextBlock result = new SearchableTextBlock();
			result.Text = this.TextDocument.Text;
			result.PositionIds = new long[nLines];
			result.PositionOffsets = new int[nLines];
				for (int i = 0; i < nLines; ++i)
				{
					result.PositionIds[i] = this.TextDocument.GetLineId(i);
					result.PositionOffsets[i] = this.TextDocument.GetLineStartOffset(i);
				}
			return new SearchableTextBlock[] { result };
		}

		/// <summary>
		/// Keeps the full text length but sets every character outside the requested span to '\0'.
		/// That way offsets in the block still match document offsets and the line table. A
		/// negative length moves the start back: offset 20 with length -5 keeps characters 15 to
		/// 19. An unknown line id gives an empty array.
		/// </summary>
		public SearchableTextBlock[] GetSearchableTextBlocks(long nPosition, int nLength)
		{
			// Split line identifier and offset:
			long nLine;
			short nOffset;
			PositionHelper.SplitPosition(nPosition, out nLine, out nOffset);

			// Get line offset:
			int	nLineIndex = this.TextDocument.FindLineById(nLine);
			if (nLineIndex < 0)
				return new SearchableTextBlock[0];

			// Get real offset:
			int nRealOffset = this.TextDocument.GetLineStartOffset(nLineIndex) + nOffset;

			if (nLength < 0)
			{
				nRealOffset += nLength;
				nLength = -nLength;
			}

			int nEndOffset = nRealOffset + nLength;

			// Get document = replace other characters with '\0':
			StringBuilder output = new StringBuilder(this.TextDocument.Text);
			for (int i = 0; i < output.Length; ++i)
				if (i < nRealOffset || i >= nEndOffset)
					output[i] = '\0';

			// all text document lines:
			int nLines = this.TextDocument.LineCount;
			// use base class position id method:
			SearchableTextBlock result = new SearchableTextBlock();
			result.Text = output.ToString();
			result.PositionIds = new long[nLines];
			result.PositionOffsets = new int[nLines];
				for (int i = 0; i < nLines; ++i)
				{
					result.PositionIds[i] = this.TextDocument.GetLineId(i);
					result.PositionOffsets[i] = this.TextDocument.GetLineStartOffset(i);
				}
			return new SearchableTextBlock[] { result };
		}

		/// <summary>
		/// Removes nLength characters at the resolved offset and inserts the replacement there. An
		/// unknown line id leaves the text unchanged.
		/// </summary>
		public void Replace(long nPosition, int nLength, string stReplacement)
		{
			// Split line identifier and offset:
			long nLine;
			short nOffset;
			PositionHelper.SplitPosition(nPosition, out nLine, out nOffset);

			// Get line offset:
			int	nLineIndex = this.TextDocument.FindLineById(nLine);

			if (nLineIndex >= 0)
			{
				// Get real offset:
				int nRealOffset = this.TextDocument.GetLineStartOffset(nLineIndex) + nOffset;

				// Replace:
				this.TextDocument.Remove(nRealOffset, nLength);
				this.TextDocument.Insert(nRealOffset, stReplacement);
			}
		}

        #endregion

		#endregion

		#region Private Methods

		/// <summary>
		/// Looks for a VAR-style keyword whose scope matches the declaration; Global and Persistent
		/// both match VAR_GLOBAL, and ScopeTemp and ScopeStatic have no case, so they always get a
		/// new block. The CONSTANT, RETAIN and PERSISTENT keywords after it must equal the
		/// declaration's flags exactly. The first match returns its END_VAR offset or the proposed
		/// offset; -1 means no matching block.
		/// </summary>
		private int FindInsertPosition(IVarDeclaration declaration, int nProposedInsertOffset)
		{
			Debug.Assert(declaration != null);
			Debug.Assert(_textDocument != null);

			IToken token;
			IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(_textDocument.Text, false, false, false, false);
			Debug.Assert(scanner != null);
			while (scanner.GetNext(out token) != TokenType.Null)
			{
				bool bScope = false;
				bool bFlags = false;
				if (token.Type == TokenType.Operator)
				{
					switch (scanner.GetOperator(token))
					{
						case Operator.VarBegin:
							bScope = declaration.Scope == VarDeclarationScope.Local;
							break;

						case Operator.VarInOut:
							bScope = declaration.Scope == VarDeclarationScope.InOut;
							break;

						case Operator.VarInput:
							bScope = declaration.Scope == VarDeclarationScope.Input;
							break;

						case Operator.VarOutput:
							bScope = declaration.Scope == VarDeclarationScope.Output;
							break;

						case Operator.VarGlobal:
							bScope = declaration.Scope == VarDeclarationScope.Global || declaration.Scope == VarDeclarationScope.Persistent;
							break;

						case Operator.VarExternal:
							bScope = declaration.Scope == VarDeclarationScope.External;
							break;

						case Operator.VarAccess:
							bScope = declaration.Scope == VarDeclarationScope.Access;
							break;

						case Operator.VarAuto:
							bScope = declaration.Scope == VarDeclarationScope.Auto;
							break;
					}
				}

				// waitToken keeps the scope keyword so the scanner can be rewound to it once the
				// flags match.
				IToken waitToken = token;
				if (bScope)
				{
					bool bFlagConst = false;
					bool bFlagRetain = false;
					bool bFlagPersistent = false;
					bool bFlagExpr = false;
					// Any token that is not an operator ends the flag list, and so does any
					// operator other than the three flag keywords.
					while (scanner.GetNext(out token) == TokenType.Operator)
					{
						switch (scanner.GetOperator(token))
						{
							case Operator.Constant:
								bFlagConst = true;
								break;

							case Operator.Retain:
								bFlagRetain = true;
								break;

							case Operator.Persistent:
								bFlagPersistent = true;
								break;

							default:
								bFlagExpr = true;
								break;
						}

						if (bFlagExpr)
							break;
					}

					// flags are equal?
					bFlags =
						((declaration.Flags & VarDeclarationFlags.Constant) != 0) == bFlagConst &&
						((declaration.Flags & VarDeclarationFlags.Retain) != 0) == bFlagRetain &&
						((declaration.Flags & VarDeclarationFlags.Persistent) != 0) == bFlagPersistent;
				}

				if (bFlags)
				{
					// insert position in declaration:					
					scanner.SetPosition(waitToken);
					// The scanner offset after rewinding is the lower bound for a proposed offset,
					// and the first END_VAR after it is the upper bound.
					int nMicroblockStart = scanner.SourceOffset;
					int nMicroblockEnd = -1;
					while (scanner.GetNext(out token) != TokenType.Null)
						if (token.Type == TokenType.Operator && scanner.GetOperator(token) == Operator.EndVar)
						{
							nMicroblockEnd = token.SourceOffset;
							break;
						}

					// A proposed offset exactly at END_VAR counts as inside. If END_VAR is
					// missing, the bound stays -1 and -1 is returned.
					if (nProposedInsertOffset >= nMicroblockStart && nProposedInsertOffset <= nMicroblockEnd)
						return nProposedInsertOffset;

					return nMicroblockEnd;
				}
			}

			return -1;
		}

		/// <summary>
		/// Only None is rejected. Like every check here, it returns a localized message on failure
		/// and null on success.
		/// </summary>
		private string CheckScope(IVarDeclaration declaration)
		{
			Debug.Assert(declaration != null);

			if (declaration.Scope == VarDeclarationScope.None)
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "InvalidScope");

			return null;
		}

		/// <summary>
		/// Implicit declarations may have multiple underscores in the name. With InstancePath set,
		/// the whole name must parse as one operand with nothing after it. Otherwise the scanner
		/// only has to match an identifier token.
		/// </summary>
		private string CheckName(IVarDeclaration declaration)
		{
			Debug.Assert(declaration != null);

			IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(declaration.Name, false, false, false, false);
			Debug.Assert(scanner != null);

			if (declaration is IVarDeclaration3 && (declaration as IVarDeclaration3).Implicit)
				scanner.AllowMultipleUnderlines = true;

			int nOffset;
			IToken token;
			if (declaration is IVarDeclaration3 && (declaration as IVarDeclaration3).InstancePath)
			{
				IParser parser = APEnvironment.LanguageModelMgr.CreateParser(scanner);

				// parse operand enables instance path:
				if (parser.ParseOperand() != null && scanner.GetNext(out token) == TokenType.Null)
					return null;

				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "IdentifierExpected");
			}
			else if ((nOffset = scanner.Match(TokenType.Identifier, false, out token)) >= 0)
			{
				return null;
			}

			return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "IdentifierExpected");
		}

		private string CheckType(IVarDeclaration declaration)
		{
			return null;
		}

		private string CheckObject(IVarDeclaration declaration)
		{
			return null;
		}

		private string CheckInitValue(IVarDeclaration declaration)
		{
			return null;
		}

		/// <summary>
		/// A null or blank address is accepted. Otherwise the first token must be a located
		/// variable or a keyword.
		/// </summary>
		private string CheckAddress(IVarDeclaration declaration)
		{
			Debug.Assert(declaration != null);

			if(
				declaration.Address != null &&
				declaration.Address.Trim().Length > 0
			)
			{
				IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(declaration.Address, false, false, false, false);
				Debug.Assert(scanner != null);

				IToken token;
				if(
					scanner.GetNext(out token) != TokenType.LocatedVariable &&
					token.Type != TokenType.Keyword
				)
				{
					return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "DirectVariableExpected");
				}
			}

			return null;
		}

		private string CheckComment(IVarDeclaration declaration)
		{
			return null;
		}

		/// <summary>
		/// Persistent requires Retain: Persistent alone is rejected, while Retain alone or both
		/// together pass.
		/// </summary>
		private string CheckFlags(IVarDeclaration declaration)
		{
			Debug.Assert(declaration != null);

			if(
				((declaration.Flags & VarDeclarationFlags.Persistent) != VarDeclarationFlags.None) &&
				((declaration.Flags & VarDeclarationFlags.Retain) == VarDeclarationFlags.None)
			)
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "PersistentVariablesMustAlsoBeRetain");
			}

			return null;
		}

		private static string GetDeclString(IVarDeclaration declaration, bool bWithBlock, bool bIndented)
		{
			string stName = GetDeclStringName(declaration);
			string stAddress = GetDeclStringAddress(declaration);
			string stType = GetDeclStringType(declaration);
			string stInitValue = GetDeclStringInitValue(declaration);

			string stDecl = string.Format("\t{0}{1}: {2}{3};\n", stName,
				stAddress, stType, stInitValue);

			string stPragmas = GetDeclStringPragmas(declaration);
			if (!string.IsNullOrEmpty(stPragmas))
				stDecl = string.Format("{0}{1}", stPragmas, stDecl);

			string stComment = GetDeclStringComment(declaration);
			if (stComment != null && stComment.Length > 0)
				stDecl = string.Format("{0}{1}", stComment, stDecl);

			if (bWithBlock)
			{
				string stVarBlockStart = GetDeclStringBlockStart(declaration);
				string stVarBlockEnd = GetDeclStringBlockEnd(declaration);

				string stBlock = string.Format("\n{0}\n{1}{2}", stVarBlockStart, stDecl, stVarBlockEnd);

				// remove indentions:
				if (!bIndented)
					stBlock = stBlock.TrimStart(new char[] { '\t', ' ' }).TrimEnd(new char[] { '\r', '\n' });

				return stBlock;
			}
			else
			{
				// remove indentions:
				if (!bIndented)
					stDecl = stDecl.TrimStart(new char[] { '\t', ' ' }).TrimEnd(new char[] { '\r', '\n' });

				return stDecl;
			}
		}

		/// <summary>
		/// Name is asserted non-null and trimmed; CheckName has already accepted it as an
		/// identifier or operand.
		/// </summary>
		private static string GetDeclStringName(IVarDeclaration declaration)
		{
			Debug.Assert(declaration != null);
			Debug.Assert(declaration.Name != null);

			return declaration.Name.Trim();
		}

		private static string GetDeclStringAddress(IVarDeclaration declaration)
		{
			Debug.Assert(declaration != null);

			if (
				declaration.Address != null &&
				declaration.Address.Trim().Length > 0
			)
			{
				return string.Format(" AT {0}", declaration.Address.Trim());
			}

			return string.Empty;
		}

		/// <summary>
		/// Type is asserted non-null and inserted trimmed, without any check of its own.
		/// </summary>
		private static string GetDeclStringType(IVarDeclaration declaration)
		{
			Debug.Assert(declaration != null);
			Debug.Assert(declaration.Type != null);

			return declaration.Type.Trim();
		}

		/// <summary>
		/// A blank init value adds nothing, so the declaration line ends right after the type.
		/// </summary>
		private static string GetDeclStringInitValue(IVarDeclaration declaration)
		{
			Debug.Assert(declaration != null);

			if (
				declaration.InitValue != null &&
				declaration.InitValue.Trim().Length > 0
			)
			{
				return string.Format(" := {0}", declaration.InitValue.Trim());
			}

			return string.Empty;
		}

		/// <summary>
		/// Scopes missing from the table fall back to the enum name as text. Flag keywords are
		/// appended in a fixed order, so Local with Constant and Retain gives 'VAR CONSTANT
		/// RETAIN'.
		/// </summary>
		private static string GetDeclStringBlockStart(IVarDeclaration declaration)
		{
			Debug.Assert(declaration != null);

			// The block keyword of the scope, as FindInsertPosition reads the blocks.
			string stVarBlockStart;
			if (!s_blockKeywords.TryGetValue(declaration.Scope, out stVarBlockStart))
				stVarBlockStart = declaration.Scope.ToString();
			if ((declaration.Flags & VarDeclarationFlags.Constant) != VarDeclarationFlags.None)
				stVarBlockStart += " CONSTANT";
			if ((declaration.Flags & VarDeclarationFlags.Retain) != VarDeclarationFlags.None)
				stVarBlockStart += " RETAIN";
			if ((declaration.Flags & VarDeclarationFlags.Persistent) != VarDeclarationFlags.None)
				stVarBlockStart += " PERSISTENT";

			return stVarBlockStart;
		}

		/// <summary>
		/// Persistent shares VAR_GLOBAL with Global, the same pairing FindInsertPosition uses when
		/// matching existing blocks.
		/// </summary>
		private static readonly Dictionary<VarDeclarationScope, string> s_blockKeywords = new Dictionary<VarDeclarationScope, string>
		{
			{ VarDeclarationScope.Local, "VAR" }, { VarDeclarationScope.InOut, "VAR_IN_OUT" },
			{ VarDeclarationScope.Input, "VAR_INPUT" }, { VarDeclarationScope.Output, "VAR_OUTPUT" },
			{ VarDeclarationScope.Global, "VAR_GLOBAL" }, { VarDeclarationScope.Persistent, "VAR_GLOBAL" }, { VarDeclarationScope.External, "VAR_EXTERNAL" },
			{ VarDeclarationScope.Access, "VAR_ACCESS" }, { VarDeclarationScope.Auto, "VAR_AUTO" },
			{ VarDeclarationScope.ScopeTemp, "VAR_TEMP" }, { VarDeclarationScope.ScopeStatic, "VAR_STAT" },
		};

		private static string GetDeclStringBlockEnd(IVarDeclaration declaration)
		{
			return "END_VAR";
		}

		private static string GetDeclStringPragmas(IVarDeclaration declaration)
		{
			Debug.Assert(declaration != null);

			if (declaration is IVarDeclaration2 && (declaration as IVarDeclaration2).Pragmas != null)
			{
				string stPragmas = string.Empty;
				foreach (string p in (declaration as IVarDeclaration2).Pragmas)
					stPragmas += string.Format("\t{0}\n", p);
				return stPragmas;
			}
			else
				return string.Empty;
		}

		/// <summary>
		/// Line endings are normalized to '\n' before splitting, so 'a\r\nb' becomes two '\t// '
		/// lines and a lone '\r' is not left inside a comment line.
		/// </summary>
		private static string GetDeclStringComment(IVarDeclaration declaration)
		{
			Debug.Assert(declaration != null);

			if (
				declaration.Comment != null &&
				declaration.Comment.Trim().Length > 0
			)
			{
				string[] stLines = declaration.Comment.Trim().
					Replace("\r\n", "\n").Replace("\r", "\n").Split(new char[] { '\n' });

				string stComment = string.Empty;
				foreach (string stLine in stLines)
					stComment += string.Format("\t// {0}\n", stLine);
				return stComment;
			}

			return string.Empty;
		}

		/// <summary>
		/// Checks return null for success, so any non-null message aborts the declaration before
		/// the text is touched.
		/// </summary>
		private static void ThrowIfFailed(string stMessage)
		{//throws
			if(stMessage != null)
				throw new AutoDeclareException(stMessage);
		}

		#endregion

		private IObject _ownerObject = null;

		/// <summary>
		/// Resolved once on first use and shared by all instances. A helper that does not implement
		/// IRefactoringHelper3 is cached as null, and then Supports returns false.
		/// </summary>
		private static readonly Lazy<IRefactoringHelper3> s_refactoringHelper3 = new Lazy<IRefactoringHelper3>(() =>
			{
				return APEnvironment.RefactoringService.Helper as IRefactoringHelper3;
			}
		);

		private static IRefactoringHelper3 RefactoringHelper3
		{
			get { return s_refactoringHelper3.Value; }
		}

		#region IRefactoring / IRefactoring2

		/// <summary>
		/// Without a helper no operation is supported; otherwise the helper decides which standard
		/// text operations apply.
		/// </summary>
		public bool Supports(Type operation)
		{
			if (RefactoringHelper3 == null)
			{
				return false;
			}

			return RefactoringHelper3.SupportsStandardOperationForText(operation);
		}

		/// <summary>
		/// Throws when there is no helper. Otherwise the helper edits the document first, and then
		/// each write reference to this owner's object can add a variable through Declare or remove
		/// one through RemoveDeclaration. OwnerObject must be set. The result is true if the helper
		/// reported a change or any add or remove operation was found.
		/// </summary>
		public bool Perform(RefactoringExecutionPerformerEventArgs refactoringEvent, ICrossRefCollection crossReferences)
		{
			IRefactoringHelper3 helper = RefactoringHelper3;
			if (helper == null)
			{
				throw new InvalidOperationException("No helper found!");
			}

			bool changed = helper.PerformStandardOperationForTextDocument(refactoringEvent, crossReferences, this.OwnerObject.MetaObject.ObjectGuid, _textDocument);

			var ownerObjectGuid = this.OwnerObject.MetaObject.ObjectGuid;
			foreach (var crossReference in crossReferences)
			{
				if (crossReference.AccessInfo.Access == AccessFlag.write && crossReference.ObjectGuid == ownerObjectGuid)
				{
					var operation = crossReferences.GetOperationFor(crossReference);
					var addVarOperation = operation as IRefactoringAddVariableOperation;
					if (addVarOperation != null)
					{
						// Declare throws AutoDeclareException when the declaration fails a check,
						// which ends the loop partway through.
						Declare(addVarOperation.VariableDeclaration);
						changed = true;
					}

					var removeVarOperation = operation as IRefactoringRemoveVariableOperation;
					if (removeVarOperation != null)
					{
						RemoveDeclaration(removeVarOperation.Variable.OrgName);
						changed = true;
					}
				}
			}
			return changed;
		}
		#endregion

		#region ISupportLocalization

		/// <summary>
		/// Returns null when no localization manager exists. Otherwise the texts, comments
		/// included, are collected from the document under the owner's object guid, so OwnerObject
		/// must be set.
		/// </summary>
		public System.Collections.Generic.IList<ILocalizableText> GetLocalizableTexts(LocalizationEventArgs args)
		{
			if (APEnvironment.LocalizationManagerOrNull != null)
			{// include comments
				return APEnvironment.LocalizationManagerOrNull.Helper.GetLocalizableTextsFromTextDocument(args, this.OwnerObject.MetaObject.ObjectGuid, this.TextDocument);
			}
			return null;
		}
		#endregion
	}

	#endregion
}
