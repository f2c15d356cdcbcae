/*
 * Holds a module declaration as an editable text document plus a signature string, and supplies a
 * factory that builds that text from wizard input. Creation, renaming and find-and-replace all
 * change the text the same way: they obtain a signer from licensing, edit the text, then store a
 * signature over the whole resulting text, and they edit nothing when no signer can be made. The
 * object and its text document share one unique-id generator, which is re-attached after cloning
 * or deserialization. Find-and-replace positions are packed line/column values that PositionHelper
 * splits and combines.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
	/// <summary>
	/// Mdecl object type.
	/// </summary>
	/// <seealso cref="MDeclObjectFactory"/>
	[TypeGuid("{B0B1F1F2-2378-4b4b-9D6D-0CF563CEEE49}"), StorageVersion("3.5.0.0"), DebuggerDisplay("Module {m_metaObject.Name}")]
	class MDeclObject : PELTELOR.ElreVia.Core.Objects.GenericObject2, IModuleDeclObject, IFindReplace3
	{
        /// <summary>
        /// Implements IUniqueIdGenerator explicitly by forwarding each member to the
        /// DefaultUniqueIdGenerator base; the instance is kept in m_idGen and handed to the text
        /// document.
        /// </summary>
        private class LocalUniqueIdGenerator : DefaultUniqueIdGenerator, IUniqueIdGenerator
        {
            public LocalUniqueIdGenerator()
            { }
            void IUniqueIdGenerator.Reset()
            {
                base.Reset();
            }
            long IUniqueIdGenerator.GetNext(bool a)
            {
                return base.GetNext(a);
            }
            void IUniqueIdGenerator.Use(long a)
            {
                base.Use(a);
            }
            bool IUniqueIdGenerator.IsUsed(long a)
            {
                return base.IsUsed(a);
            }
            void IUniqueIdGenerator.RestoreFromString(string a)
            {
                base.RestoreFromString(a);
            }
            string IUniqueIdGenerator.StoreToString()
            {
                return base.StoreToString();
            }
        }

        private static readonly Guid GUID_TEXTDOC = new Guid("{F3878285-8E4F-490b-BB1B-9ACBB7EB04DB}");

        private IUniqueIdGenerator m_idGen = new LocalUniqueIdGenerator();

        /// <summary>
        /// Persisted and duplicated under the attribute settings, while m_idGen carries no such
        /// attribute, which is why AfterClone and AfterDeserialize re-attach the generator to this
        /// document.
        /// </summary>
        [DefaultSerialization("Text"), StorageVersion("3.5.0.0"),
         DefaultDuplication(DuplicationMethod.ProjectUnique)]
        private TextDocument.ITextDocument m_td;

		/// <summary>
		/// Signature over the full declaration text; it starts empty and is replaced after each
		/// signed edit, and SetSignature refuses null.
		/// </summary>
		[DefaultSerialization("Signature"), StorageVersion("3.5.0.0"), 
         DefaultDuplication(DuplicationMethod.ProjectUnique)]
		private string m_stSignature;

		private PELTELOR.ElreVia.Core.Objects.IMetaObject m_metaObject;

		/// <summary>
		/// Creates the text document through ObjHelper and attaches it to this object's generator;
		/// the metaobject stays null until MetaObject is assigned, and HandleRenamed returns early
		/// and CreateError dereferences it, so both depend on that assignment.
		/// </summary>
		public MDeclObject()
		{
			m_idGen = new LocalUniqueIdGenerator();
			m_td = ObjHelper.CreateInstance<TextDocument.ITextDocument>(GUID_TEXTDOC);
			m_td.SetUniqueIdGenerator(m_idGen);
			m_stSignature = "";
			m_metaObject = null;
		}

        /// <summary>
        /// m_td is duplicated per its attribute but m_idGen is not, so the link between them is
        /// restored here; AfterDeserialize does the same after loading.
        /// </summary>
        public override void AfterClone()
		{
			DeclText.SetUniqueIdGenerator(m_idGen);
		}

		public override void AfterDeserialize()
		{
			DeclText.SetUniqueIdGenerator(m_idGen);
		}

		#region IModuleDeclObject Members

		public bool CheckName(string stName)
		{
			return CheckMDeclName(stName);
		}

		/// <summary>
		/// A name is valid only if CompileInfo accepts it as an identifier and it matches none of
		/// the scanner's default keywords, compared case-insensitively.
		/// </summary>
		public static bool CheckMDeclName(string stName)
		{
			return CompileInfo.IsIECIdent(stName)
					 && Fun.ForAll(MDeclScanner.DefaultKeywords().Keys, delegate(string keyword)
					 {
						 return !GenH.StrEqCI(stName, keyword);
					 });
		}

		public bool CanRename
		{
			get
			{
				return Licensing.IsAuthoringServicePresent();
			}
		}

		/// <summary>
		/// Rewrites the module name inside the declaration text to the metaobject's current name:
		/// the text is parsed, the name's span is taken from the syntax tree and replaced. Nothing
		/// is changed when there is no metaobject, no signer or the text doesn't parse; exceptions
		/// are reported through the message service instead of thrown.
		/// </summary>
		public void HandleRenamed()
		{
			if (MetaObject == null)
			{
				return;
			}
			string stError;
			using (ComposerAuthor.ISigner signer = Licensing.CreateSigner(out stError))
			{
				if (signer == null)
				{
					SystemInstances.Engine.MessageService.Error(stError);
					return;
				}
				try
				{
					List<IMsg> msgs = new List<IMsg>();
					IMDeclSyn syn = MDecls.Parse(m_td.Text, MetaObject.ProjectHandle, MetaObject.ObjectGuid, msgs);
					if (syn != null)
					{
						ISourcePos nameI = syn.ModuleName.Pos;
						int offset = m_td.GetLineStartOffset((int)nameI.PositionId) + nameI.Offset;
						m_td.Remove(offset, (int)nameI.Length);
						m_td.Insert(offset, MetaObject.Name);

						// Re-signing the whole edited text keeps the signature matching the
						// renamed declaration.
						SetSignature(signer.Sign(m_td.Text));
					}
				}
				catch (Exception e)
				{
					SystemInstances.Engine.MessageService.Error(e.Message);
				}
			}
		}

		#endregion

		#region MetaObject
		public IMetaObject MetaObject
		{
			set { m_metaObject = value; }
			get { return m_metaObject; }
		}
		#endregion

		#region IMetaObject public interface functions

		public Guid Namespace
		{
			get { return OH.TypeGuid<MDeclObject>(); }
		}

		#endregion

		#region IFindReplace2 Members

		/// <summary>
		/// Converts the packed position to a 1-based row and column for display, so row 0, column 4
		/// is shown as row 1, column 5; -1 stands for no position and yields an empty string.
		/// </summary>
		public string GetPositionText(long lPos)
		{
			if (lPos == -1)
			{
				return "";
			}
			long iRow;
			short iColPos;
			PositionHelper.SplitPosition(lPos, out iRow, out iColPos);
			return String.Format(Strings.Editor_MDecl_PositionFormat_2, iRow + 1, iColPos + 1);
		}

		/// <summary>
		/// Returns text at a packed position in one of three modes: a nonzero iLen reads that many
		/// characters forward, or backward when negative; otherwise bWord selects the word around
		/// the column, and the remaining case returns the whole line. In the last two modes lPos
		/// and iLen are rewritten to the span returned. Rows outside the document give an empty
		/// string.
		/// </summary>
		public string GetContentString(ref long lPos, ref int iLen, bool bWord)
		{
			if (lPos == -1)
			{
				return "";
			}
			long iRow;
			short iColPos;
			PositionHelper.SplitPosition(lPos, out iRow, out iColPos);
			if (iRow < 0 || iRow >= DeclText.LineCount)
			{
				return "";
			}
			if (iLen != 0)
			{
				if (iLen > 0)
				{
					int offset = DeclText.GetLineStartOffset((int)iRow) + iColPos;
					return DeclText.GetText(offset, iLen);
				}
				else
				{
					int offsetEnd = DeclText.GetLineStartOffset((int)iRow) + iColPos;
					// A negative length reads the characters ending at the position: column 10
					// with iLen -3 reads 3 characters starting at column 7.
					return DeclText.GetText(offsetEnd + iLen, -iLen);
				}
			}
			else if (bWord)
			{
				string stDef = DeclText.GetLineText((int)iRow);
				if (stDef == "")
				{
					return "";
				}
				// Clamping keeps a column past the line end on the last character, so a word is
				// still found there.
				int iColumn = Math.Max(0, Math.Min(stDef.Length - 1, (int)iColPos));
				int iWordStart = TextUtilities.FindWordStart(stDef, iColumn, null);
				int iWordEnd = TextUtilities.FindWordEnd(stDef, iColumn + 1, null);
				int offset = DeclText.GetLineStartOffset((int)iRow);
				// lPos and iLen are set to the found word so the caller receives its exact span.
				lPos = PositionHelper.CombinePosition(iRow, (short)iWordStart);
				iLen = iWordEnd - iWordStart;
				return stDef.Substring(iWordStart, iLen);
			}
			else
			{
				lPos = PositionHelper.CombinePosition(iRow, 0);
				iLen = DeclText.GetLineLength((int)iRow);
				return DeclText.GetLineText((int)iRow);
			}
		}

		static bool IsWhiteSpace(char c)
		{
			return c == ' ' || c == '\t';
		}
		#endregion

		#region IGenericObject2 Members

		public IEmbeddedObject[] EmbeddedObjects
		{
			get 
			{
				return null;
			}
		}
		#endregion

		#region IObject Members
		public IUniqueIdGenerator UniqueIdGenerator
		{
			get
			{
				return m_idGen;
			}
		}
		/// <summary>
		/// Only top-level placement is accepted, and AcceptsChildObject returns false for every
		/// type.
		/// </summary>
		public bool AcceptsParentObject(IObject parentObject)
		{
			return (parentObject == null);
		}

		public bool AcceptsChildObject(Type childObjectType)
		{
			return false;
		}
		/// <summary>
		/// Returns -1 when the parent is rejected, 1 when any children are supplied, and 0 when the
		/// relationship is valid.
		/// </summary>
		public int CheckRelationships(IObject parentObject, IObject[] childObjects)
		{
			if (!AcceptsParentObject(parentObject))
			{
				return -1;
			}
			if (childObjects.Length > 0)
			{
				return 1;
			}
			return 0;
		}

		#endregion

		#region IMdeclObject

		public TextDocument.ITextDocument DeclText
		{
			get
			{
				return m_td;
			}
		}

		public string Signature
		{
			get
			{
				return m_stSignature;
			}
		}

		public void SetSignature(string stSignature)
		{
			if (stSignature == null)
				throw new ArgumentNullException("stSignature");
			m_stSignature = stSignature;
		}

		#endregion

		#region IFindReplace3 Members
		public SearchableTextBlock[] GetSearchableTextBlocks()
		{
			return GetSearchableTextBlocks(0, DeclText.Length);
		}

		public SearchableTextBlock[] GetSearchableTextBlocks(long nPosition, int nLength)
		{
			long line;
			short column;
			PositionHelper.SplitPosition(nPosition, out line, out column);
			int firstLine = (int)line;
			int startOffset = DeclText.GetLineStartOffset(firstLine);
			int offset = startOffset + column;
			int offsetEnd = offset + nLength;
			int lastLine = DeclText.FindLineByOffset(offsetEnd);
			// ensure a <= b
			long startLimit = startOffset;
			long beginLine = firstLine;
			long endLine = lastLine;
			long a = offset;
			long b = offsetEnd;
			// A negative length selects text ending at the position; endpoints and line range are
			// swapped and the length made positive, so the padding is measured from the start of
			// the earlier line.
			if (a > b)
			{
				startLimit = DeclText.GetLineStartOffset(lastLine);
				beginLine = lastLine;
				endLine = firstLine;
				a = offsetEnd;
				b = offset;
				nLength = -nLength;
			}
			SearchableTextBlock block = new SearchableTextBlock();
			block.Text = RepN((char)0, (int)(a - startLimit)) + DeclText.GetText((int)a, nLength);
			int n = (int)(endLine - beginLine) + 1;
			block.PositionIds = new long[n];
			block.PositionOffsets = new int[n];
			for (int i = (int)beginLine; i <= endLine; ++i)
			{
				int relativeI = i - (int)beginLine;
				block.PositionIds[relativeI] = i;
				block.PositionOffsets[relativeI] = DeclText.GetLineStartOffset(i) - (int)startLimit;
			}
			return new SearchableTextBlock[] { block };
		}

		static string RepN(char c, int N)
		{
			StringBuilder builder = new StringBuilder(N);
			for (int i = 0; i != N; ++i)
				builder.Append(c);
			return builder.ToString();
		}

		/// <summary>
		/// The message returned by Replace2 is not passed on by this method.
		/// </summary>
		public void Replace(long nPosition, int nLength, string stReplacement)
		{
			Replace2(nPosition, nLength, stReplacement);
		}

		/// <summary>
		/// Returns null on success and an error message otherwise; the text changes only when a
		/// signer is available, and the signature is renewed after each successful replacement.
		/// </summary>
		public IMessage Replace2(long nPosition, int nLength, string stReplacement)
		{
			string stError;
			using (ComposerAuthor.ISigner signer = Licensing.CreateSigner(out stError))
			{
				if (signer == null)
				{
					return CreateError(stError);
				}
				try
				{
					DoReplace(nPosition, nLength, stReplacement);
					SetSignature(signer.Sign(DeclText.Text));
					return null;
				}
				catch (Exception e)
				{
					return CreateError(e.Message);
				}
			}
		}

		/// <summary>
		/// Ties the message to the metaobject's object and project, so MetaObject must be set
		/// before an error is created.
		/// </summary>
		LogMessage CreateError(string stMsg)
		{
			return new LogMessage(stMsg, MetaObject.ObjectGuid, MetaObject.ProjectHandle, -1, 0,
								  Core.Messages.Severity.Error);
		}

		/// <summary>
		/// Removes nLength characters at the offset of the packed line/column and inserts the
		/// replacement at that same offset, so the replacement may be longer or shorter than the
		/// removed text.
		/// </summary>
		void DoReplace(long nPosition, int nLength, string stReplacement)
		{
			long line;
			short column;
			PositionHelper.SplitPosition(nPosition, out line, out column);
			int index = DeclText.GetLineStartOffset((int)line) + column;

			DeclText.Remove(index, nLength);
			DeclText.Insert(index, stReplacement);
		}
		#endregion
	}

	[TypeGuid("{315471C6-BC03-4c8c-A6F4-AEB6E1BC01D4}")]
	internal class MDeclObjectFactory : IObjectFactory
	{
		#region IObjectFactory Members

		public Guid Namespace
		{
			get { return OH.TypeGuid<MDeclObject>(); }
		}

		public string Name
		{
			get { return Strings.Obj_MDecl_Name; }
		}

		public string Description
		{
			get { return ""; }
		}

		public System.Drawing.Icon SmallIcon
		{
			get
			{
				return new System.Drawing.Icon(Icon, 16, 16);
			}
		}

		public System.Drawing.Icon LargeIcon
		{
			get
			{
				return new System.Drawing.Icon(Icon, 32, 32);
			}
		}

		System.Drawing.Icon Icon
		{
			get
			{
				return MiscHelpers.LoadIcon("MDecl.ico");
			}
		}

		private MDeclWizard m_wizard;

		public System.Windows.Forms.Control WizardPage
		{
			get { return Wizard; }
		}

		/// <summary>
		/// The wizard is created on first use and then reused, so WizardPage, ObjectNameControl and
		/// Create all see the same controls and the values typed into them.
		/// </summary>
		MDeclWizard Wizard
		{
			get
			{
				if (m_wizard == null)
				{
					m_wizard = new MDeclWizard();
				}
				return m_wizard;
			}
		}

		public System.Windows.Forms.Control ObjectNameControl
		{
			get { return Wizard.NameControl; }
		}

		public string ObjectBaseName
		{
			get { return Strings.Obj_MDecl_Basename; }
		}

		/// <summary>
		/// Assembles the declaration from the wizard: a MODULE line with an optional IMPLEMENTED_BY
		/// clause, a metadata section whose entries are derived from the name, and a Toplevel
		/// section on request. For name Foo the first line is 'MODULE Foo' and Desc becomes
		/// TL.Foo_Desc. The text is signed before returning; with no signer or on an exception the
		/// error is reported and null returned.
		/// </summary>
		public IObject Create()
		{
			MDeclObject mdecl = new MDeclObject();
			StringBuilder sb = new StringBuilder();

			string stError;
			using (ComposerAuthor.ISigner signer = Licensing.CreateSigner(out stError))
			{
				if (signer == null)
				{
					SystemInstances.Engine.MessageService.Error(stError);
					return null;
				}
				try
				{
					sb.AppendFormat("MODULE {0}", Wizard.NameControl.Text);
					if (Wizard.ImplByControl.Text != "")
					{
						sb.AppendFormat(" IMPLEMENTED_BY {0}", Wizard.ImplByControl.Text);
					}
					sb.AppendFormat(
						"\r\nSEC std.MetaData\r\n" +
						"    Desc       := TL.{0}_Desc ;\r\n" +
						"    Category   := 'Misc' ;\r\n" +
						"    Icon_16    := IP.{0}_Icon_16 ;\r\n" +
						"    Icon_32    := IP.{0}_Icon_32 ;\r\n" +
						"END_SEC\r\n", Wizard.NameControl.Text);
					if (Wizard.Toplevel)
					{
						sb.AppendFormat("SEC std.Toplevel\nEND_SEC\n");
					}
					mdecl.DeclText.Text = sb.ToString();

					mdecl.SetSignature(signer.Sign(mdecl.DeclText.Text));
					return mdecl;
				}
				catch (Exception e)
				{
					SystemInstances.Engine.MessageService.Error(e.Message);
					return null;
				}
			}
		}

		public void ObjectCreated(int nProjectHandle, Guid gdObject)
		{}

		public IObject Create(string[] stBatchArguments)
		{
			return Create();
		}

		public Type ObjectType
		{
			get { return typeof(MDeclObject); }
		}

		public Type[] EmbeddedObjectTypes
		{
			get { return new Type[0]; }
		}

		/// <summary>
		/// Creation is offered only at top level and only when the authoring service is present,
		/// the same condition CanRename uses on the object.
		/// </summary>
		public bool AcceptsParentObject(IObject parentObject)
		{
			return (parentObject == null)
				&& Licensing.IsAuthoringServicePresent();
		}

		#endregion
	}

}
