/*
 * Collects the entries a code generator appends (instructions, constants, jump tables, comments
 * and errors) and tracks named labels by the entry indices that define and use them. Generate
 * turns these entries into one byte stream and a relocation list. It runs three passes in a fixed
 * order: jump optimization by the generator, breakpoint placement that adds filler bytes, and
 * label resolution that patches jumps and jump table slots. It then writes every entry, shifts
 * each entry's relocations by its running byte offset and merges them, and forwards Error entries
 * to the parse tree. Afterwards the entries and labels are dropped unless asked to be kept, and
 * GenerateDisassembly needs them. Serialization reads and writes the code stream through private
 * properties, either as 64 KiB chunks or as one array.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Text;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;


namespace PELTELOR.ElreVia.Code386
{
	[TypeGuid("{496fd31c-744f-4072-91b7-707a70f72391}"),StorageVersion("3.3.0.0")]
	public class  CompiledCode : GenericObject2,
		ICompiledCode6
	{
		//===================== Serialized member variables ======================
		[DefaultSerialization("DataLocation"), StorageVersion("3.3.0.0")]
		private IDataLocation m_dataloc = null;
		[DefaultSerialization("RelocationList"), StorageVersion("3.3.0.0")]
		private RelocationList m_rlRelocationList = null;
		/// <summary>
		/// Stays null until Generate builds it or deserialization fills it, so CodeSize reports 0
		/// in that case.
		/// </summary>
		private ChunkedMemoryStream m_msCodeStream = null;
		/// <summary>
		/// Only the two-argument constructor sets this. Generate and PadWithNops both call through
		/// it.
		/// </summary>
		private Code386 m_codegen = null;
		[DefaultSerialization("flags"), StorageVersion("3.4.1.0") , StorageIgnorable]
		private CompiledCodeFlags m_flags = 0;

		/// <summary>
		/// Append methods return positions in this list, and labels store these positions. A
		/// label's position refers to the end of the entry at that index.
		/// </summary>
		private LList<CompiledCodeEntry> m_alCompiledEntries = new LList<CompiledCodeEntry>(100);
		private LDictionary<string, Label> m_htLabels = new LDictionary<string, Label>();
		/// <summary>
		/// Set by DefineBreakpoint and attached only to the next instruction that AppendInstruction
		/// adds, then cleared; constants and other entries never take it.
		/// </summary>
		private IBreakpoint m_BPToAdd = null;
		/// <summary>
		/// Minimum number of bytes an instruction carrying a breakpoint must span, counting filler
		/// bytes and any following instructions it covers.
		/// </summary>
		private int m_nBPLength;

		//========================== Constructor =================================
		public CompiledCode()
		{
		}

		public CompiledCode(Code386 codegen, int nBPLength)
		{
			m_nBPLength = nBPLength;
			// This static is shared by all Instruction objects, so the most recently constructed
			// CompiledCode decides the reserved breakpoint size for every instruction whose filler
			// count is still undecided.
			Instruction.sm_nBPLength = nBPLength;

			m_codegen = codegen;
		}

	#region Label class
		//=========================== Label class ================================
		public class Label
		{
			/// <summary>
			/// Starts false for labels created by a forward use. DefineLabel sets it later, and
			/// ResolveReferences reports an internal error if it is still false.
			/// </summary>
			private bool m_bDefined;
			private int m_iInstructionIndex;
			private string m_stLabelText;
			/// <summary>
			/// Holds the entry index of each use, in call order and with duplicates kept.
			/// </summary>
			private ArrayList m_alUsages = new ArrayList();

			public Label(int iInstructionIndex, bool bDefined, string stLabel)
			{
				m_iInstructionIndex = iInstructionIndex;
				m_bDefined = bDefined;
				m_stLabelText = stLabel;
			}

			public int InstructionIndex
			{
				get { return m_iInstructionIndex; }
				set { m_iInstructionIndex = value; }
			}

			public bool Defined
			{
				get { return m_bDefined; }
				set { m_bDefined = value; }
			}

			public void AddUsage(int iInstructionIndex)
			{
				m_alUsages.Add(iInstructionIndex);
			}

			public int[] Usages
			{
				// Returns a copy, so callers can't change the stored usages.
				get{int[] alUsages = new int[m_alUsages.Count];
					m_alUsages.CopyTo(alUsages);
					return alUsages;
				}
			}

			public string LabelText
			{
				get {return m_stLabelText;}
				set {m_stLabelText = value;}
			}
		}
	#endregion Label class

		//============= Serialization - variables are accessed by reflection
		//  Used for DE/SERIALIZATION
		//  ICompiledCode <- GenericObject2, StorageStreamer
		[DefaultSerialization("CodeBytesX"), StorageVersion("3.5.1.0"), StorageIgnorable]
		private LList<byte[]> CodeBytesX
		{
			// Splits the stream into 65536-byte chunks plus a shorter remainder; e.g. 150000 bytes
			// gives two full chunks and one of 18928. Reading leaves Position at the end of the
			// stream.
			get
			{
				if (m_msCodeStream == null)
					return null;
				LList<byte[]> bytelist = new LList<byte[]>();
				int chunks = (int)m_msCodeStream.Length/65536;
				m_msCodeStream.Position = 0;
				for(int i = 0; i < chunks; i++)
				{
					byte[] b = new byte[65536];
					m_msCodeStream.Read(b, 0, 65536);
					bytelist.Add(b);
				}
				int nRest = (int)(m_msCodeStream.Length - m_msCodeStream.Position);
				if(nRest > 0)
				{
					byte[] b = new byte[nRest];
					m_msCodeStream.Read(b, 0, nRest);
					bytelist.Add(b);
				}
				return bytelist;
			}

			set
			{
				// A null list clears the stream; otherwise all chunks are concatenated in order
				// into a new stream.
				if (value == null)
				{
					m_msCodeStream = null;
					return ;
				}

				m_msCodeStream = new ChunkedMemoryStream();
				foreach(byte[] b in value)
					m_msCodeStream.Write(b, 0, b.Length);
			}
		}

		/// <summary>
		/// Older single-array form, used only for the listed storage versions. When there is no
		/// stream the getter returns an empty array rather than null.
		/// </summary>
		[DefaultSerialization("CodeBytes"), StorageVersion("3.3.0.0-3.5.0.99"), StorageIgnorable]
		private byte[] CodeBytes
		{
			get{if (m_msCodeStream == null)
					return new byte[0];
				return m_msCodeStream.ToArray();
			}
			set{if (value != null)
					m_msCodeStream = new ChunkedMemoryStream(value);
			}
		}

		public int CodeSize
		{
			get{if (m_msCodeStream == null)
					return 0;
				return (int)m_msCodeStream.Length;}
		}

		/// <summary>
		/// Writes the whole stream, so Generate or deserialization must have created it first.
		/// </summary>
		public void GetCode(BinaryWriter binwriter)
		{
			binwriter.Write(m_msCodeStream.ToArray());
		}

		public IRelocationList RelocationList
		{
			get{return m_rlRelocationList;}
		}

		public IDataLocation Location
		{
			get{return m_dataloc;}
			set{m_dataloc = value;}
		}

		/// <summary>
		/// Sums the lengths of entries after the lower index up to and including the higher one, so
		/// the distance runs from the end of the using entry to the end of the defining entry. E.g.
		/// use 3, definition 7, with entries 4..7 of lengths 2, 5, 0, 3, gives 10; with the indices
		/// swapped it gives -10.
		/// </summary>
		private int GetDistance(int iDefinition, int iUsage)
		{
			//Calculate distance from label use to definition
			bool bReverse = false;
			int iMin = iUsage;
			int iMax = iDefinition;
			if (iUsage > iDefinition)
			{
				bReverse = true;
				iMin = iDefinition;
				iMax = iUsage;
			}

			int iDistance = 0;
			for(int i = iMin + 1; i <= iMax; i++)
			{
				CompiledCodeEntry ceLabelEntry = m_alCompiledEntries[i];
				iDistance += ceLabelEntry.Length;
			}

			if (bReverse)
				iDistance *= -1;

			return iDistance;
		}

		/// <summary>
		/// Gives the generator each non-jump-table use of a label with its current byte distance,
		/// so it can resize the jump. A use on a breakpointed entry is skipped when the breakpoint
		/// length exceeds 2.
		/// </summary>
		private void OptimizeJumpInstructions(Code386 codegen)
		{
			//Optimize jump instructions
			foreach(Label lbl in m_htLabels.Values)
			{
				int[] alUsages = lbl.Usages;
				int iInstructionIndex = lbl.InstructionIndex;

				for(int i = 0; i < alUsages.Length; i++)
				{
					CompiledCodeEntry ceUsageEntry = this[alUsages[i]];
					if (ceUsageEntry.Type != CodeEntryType.JumpTable)
					{
						// BP
						if (ceUsageEntry.BP != null && m_nBPLength > 2)
							continue;

						// Distances are measured with the lengths as they stand when each use is
						// reached, including any changes made for earlier uses.
						int iDistance = GetDistance(iInstructionIndex, alUsages[i]);
						codegen.OptimizeJumpInstruction(alUsages[i], iDistance);
					}
				}
			}
		}

		/// <summary>
		/// Patches every label use once all entry lengths are final. Jump table slots get their
		/// offset directly, and other uses are handed to the generator by entry index.
		/// </summary>
		private void ResolveReferences(Code386 codegen)
		{
			foreach(Label lbl in m_htLabels.Values)
			{
				// Failure appends an Error entry instead of throwing, so the problem surfaces
				// during Generate.
				DebugAssert(lbl.Defined, "Label not defined");
				int[] alUsages = lbl.Usages;
				int iInstructionIndex = lbl.InstructionIndex;

				for(int i = 0; i < alUsages.Length; i++)
				{
					int iDistance = GetDistance(iInstructionIndex, alUsages[i]);

					CompiledCodeEntry ceUsageEntry = this[alUsages[i]];
					if (ceUsageEntry.Type == CodeEntryType.JumpTable)
						(ceUsageEntry as JumpTable).ResolveLabel(iDistance, lbl.LabelText);
					else
					{
						// Point to instruction with label to access jump instruction

						codegen.ResolveLabel(alUsages[i], iDistance);
					}

				}
			}
		}

		/// <summary>
		/// Walks the entries with a running byte offset and records each breakpoint's offset. It
		/// then makes each breakpointed instruction span at least the breakpoint length, either by
		/// covering following entries or by adding filler. For example, with a length of 5, a
		/// 2-byte instruction followed by a 1-byte entry and then a call covers 3 bytes, gets 2
		/// filler bytes, and records a successor at offset+5.
		/// </summary>
		public void OptimizeBreakPointPositions(Code386 codegen)
		{
			int nOffset = 0;

			for (int i = 0; i < m_alCompiledEntries.Count; i++)
			{
				CompiledCodeEntry cce = m_alCompiledEntries[i];
				switch (cce.Type)
				{
					case CodeEntryType.Instruction:
						IBreakpoint bp = cce.BP;
						if (bp != null)
						{
							bp.Offset = nOffset;
							Instruction instr = cce as Instruction;
							// Resetting to 0 makes Length the raw size again, replacing the
							// reserve that was held while the count was -1.
							instr.BreakpointNOPs = 0;
							// Unconditional jumps get neither filler nor a fall-through successor
							// here.
							if (codegen.IsUnconditionalJump (cce.Code))
							{
								nOffset += cce.Length;
								break;
							}

							int nBPsize = cce.Length;
							int idxCceNext = i + 1;
							while (nBPsize < m_nBPLength)
							{
								CompiledCodeEntry cceNext = m_alCompiledEntries [idxCceNext];
								// Padding stops at any entry that has its own breakpoint or is a
								// jump or call, so the span never covers it. StringEntry has null
								// Code and zero length, so it passes through.
								if ((cceNext.BP != null) || 
									(cceNext.Code != null && (codegen.IsJumpInstruction (cceNext.Code) || codegen.IsCallInstruction (cceNext.Code))))
								{
									instr.BreakpointNOPs = (sbyte)(m_nBPLength - nBPsize);
									nBPsize += instr.BreakpointNOPs;
									break;
								}
								// Plain following entries count toward the span and are covered by
								// this breakpoint.
								nBPsize += cceNext.Length;
								++idxCceNext;
							}

							bp.AddAssemblySuccessor(nOffset + nBPsize);
							System.Diagnostics.Debug.Assert (bp.AssemblySuccessors.Length != 0 && !(bp.Offset + m_nBPLength > bp.AssemblySuccessors[0]));
						}
						nOffset += cce.Length;
						break;

					default:
						nOffset += cce.Length;
						break;
				}
			}
		}

		/// <summary>
		/// The order matters. Jump optimization may change instruction sizes, breakpoint placement
		/// then fixes filler counts from those sizes, and resolution must see the final lengths or
		/// the patched distances would be wrong.
		/// </summary>
		public void Generate(ICompiledPOU cpou, bool bKeepCompileCode)
		{
			OptimizeJumpInstructions(m_codegen);
			OptimizeBreakPointPositions(m_codegen);
			ResolveReferences(m_codegen);

			int nOffset = 0;
			// Rebuilt on each call, so relocations from an earlier Generate are discarded.
			m_rlRelocationList = new RelocationList();

			m_msCodeStream = new ChunkedMemoryStream();
			BinaryWriter binwriter = new BinaryWriter(m_msCodeStream);

			foreach (CompiledCodeEntry cce in m_alCompiledEntries)
			{
				switch(cce.Type)
				{
					case CodeEntryType.Instruction:
					case CodeEntryType.Constant:
						//Write code to stream
						cce.WriteCode(binwriter);

						
						RelocationList rllist = cce.RelocList;
						if (rllist != null)
						{
							// The entry's own list is duplicated before being shifted, so its
							// offsets stay relative to the instruction.
							IRelocationList irl = rllist.Duplicate();
							irl.AddOffset(nOffset);
							m_rlRelocationList.Merge(irl);
						}
						
						IBreakpoint bp = cce.BP;
						if (bp != null)
						{						
							// The offset computed here must equal the one the breakpoint pass
							// stored, because both sum the same lengths.
							System.Diagnostics.Debug.Assert (bp.Offset == nOffset);
							bp.Offset = nOffset;
							int im = 0;
							bool bAlwaysCalled = true;
							// For a jump, the target is the end of the entry plus the
							// displacement; e.g. offset 0x20, length 5, displacement -12 gives
							// 0x19. The target must lie at least a breakpoint length away.
							if (m_codegen.AnalyzeJumpInstruction(cce.Code, out im, out bAlwaysCalled))
							{
								int iB = cce.Length + im;
								System.Diagnostics.Debug.Assert (System.Math.Abs (iB) >= m_nBPLength, "Breakpoint distance too small");
								bp.AddAssemblySuccessor (nOffset + iB);
							}
						}
						nOffset += cce.Length;
						break;

					case CodeEntryType.JumpTable:
						cce.WriteCode(binwriter);
						nOffset += cce.Length;
						break;

					// Error entries produce no bytes. Comment entries match no case and are
					// skipped.
					case CodeEntryType.Error:
						((IExprement)cpou.ParseTree).AddError(cce.Message);
						break;
				}
			}

			binwriter.Flush();
			m_msCodeStream.Flush();

			// With the entries dropped, GenerateDisassembly returns false and only the stream and
			// relocation list remain.
			if (!bKeepCompileCode)
			{
				m_alCompiledEntries.Clear();
				m_alCompiledEntries = null;

				m_htLabels.Clear();
				m_htLabels = null;
			}
		}

		//Consider that not all data is available (for example labels used for jump instructions)
		private static Code386Disassembler ms_DisAssembler = new Code386Disassembler();

		/// <summary>
		/// Prints one line per instruction, filler instruction or constant word: a 6-digit line
		/// number, a "BP" marker, an 8-digit hex offset, the hex bytes left-aligned in 16 columns,
		/// and the decoded text. It returns false when there are no entries or any instruction
		/// failed to decode.
		/// </summary>
		public bool GenerateDisassembly(TextWriter tw)
		{
			if (m_alCompiledEntries == null || m_alCompiledEntries.Count == 0)
				return false;

			int nOffset = 0;
			bool bNoDisassemblyErrors = true;
			StringBuilder sbInstruction = new StringBuilder(100);
			int nWidth = -16;
			string stFormat = "{0:D6}  {1}  {2:X8}\t{3," + nWidth + "} :   {4}";
			int iLine = 1;

			for(int i = 0; i < m_alCompiledEntries.Count; i++)
			{
				CompiledCodeEntry cce = m_alCompiledEntries[i];
				switch (cce.Type)
				{
						case CodeEntryType.Instruction:
							Instruction ins = cce as Instruction;

							sbInstruction.Length = 0;
							string stPrefix = "  ";
							if (cce.BP != null)
								stPrefix = "BP";

							if (ms_DisAssembler.DisassembleInstruction(cce.Code, nOffset, sbInstruction, ins.IsSSEInstruction) > 0)
								tw.WriteLine(stFormat, iLine, stPrefix, nOffset, cce.HexString, sbInstruction.ToString());
							else
							{
								tw.WriteLine(stFormat, iLine, stPrefix, nOffset, cce.HexString, "INVALID INSTRUCTION!");
								bNoDisassemblyErrors = false;
							}
							// Filler lines never get the BP marker.
							stPrefix = "  ";

							iLine++;
							// Advances by the raw bytes only; the filler instructions below add
							// their own sizes, so the total matches Length.
							nOffset += cce.Code.Length;

							ArrayList nops = ins.GetNOPs();
							if (nops !=null)
							{
								sbInstruction.Length = 0;
								foreach (Instruction n in nops)
								{
									if (ms_DisAssembler.DisassembleInstruction(n.Code, nOffset, sbInstruction, false) > 0)
										tw.WriteLine(stFormat, iLine, stPrefix, nOffset, n.HexString, sbInstruction.ToString());
									else
									{
										tw.WriteLine(stFormat, iLine, stPrefix, nOffset, n.HexString, "INVALID INSTRUCTION!");
										bNoDisassemblyErrors = false;
									}

									iLine++;
									nOffset += n.Code.Length;
								}
							}

							break;

						case CodeEntryType.Constant:
							tw.WriteLine(";Begin constant");
							// Prints four bytes per line; e.g. a 10-byte constant gives lines of
							// 4, 4 and 2 bytes.
							int nStartOffset = nOffset;
							string stHexBytes = string.Empty;
							byte[] byConstant = cce.Code;

							for (int iByte = 0; iByte < byConstant.Length; iByte++)
							{
								stHexBytes += string.Format("{0:X2}", byConstant[iByte]);
								if (((iByte + 1) % 4) == 0)
								{
									tw.WriteLine("{0:D6}      {1:X8}\t{2}", iLine, nStartOffset, stHexBytes);
									stHexBytes = string.Empty;
									nStartOffset += 4;
									iLine++;
								}
							}

							if (stHexBytes.Length > 0)
							{
								tw.WriteLine("{0:D6}      {1:X8}\t{2}", iLine, nStartOffset, stHexBytes);
								iLine++;
							}
							tw.WriteLine(";End constant");
							nOffset += cce.Length;
							break;

					case CodeEntryType.JumpTable:
							JumpTable jt = cce as JumpTable;
							string st = string.Format(";Begin jumptable: {0} - {1}", jt.Start, jt.End);
							tw.WriteLine(st);
							// The jump table returns how many lines it wrote, which keeps the line
							// numbers continuous.
							iLine += jt.Disassemble(nOffset, iLine, tw);
							tw.WriteLine(";End jumptable");
							nOffset += cce.Length;
							break;

					case CodeEntryType.Comment:
						// Comment and Error text moves neither the offset nor the line counter,
						// and a line break is added only if the text lacks a trailing CRLF.
						if (cce.Message.EndsWith("\r\n"))
							tw.Write(cce.Message);
						else
							tw.WriteLine(cce.Message);
						break;

					case CodeEntryType.Error:
						if (cce.Message.EndsWith("\r\n"))
							tw.Write(cce.Message);
						else
							tw.WriteLine(cce.Message);
						break;
				}
			}
			return bNoDisassemblyErrors;
		}
	#region CompiledCodeEntry related classes and structs

	#region CompiledCodeEntry related classes and structs
		//============== CompiledCodeEntry related classes and structs ============
		public enum CodeEntryType : byte {Unknown = 0, Instruction = 1, JumpTable = 2, Constant = 3, Comment = 4, Error = 5}

		/// <summary>
		/// Length is the number of bytes the entry contributes to the stream, and offsets and label
		/// distances are built from it.
		/// </summary>
		public abstract class CompiledCodeEntry
		{
			public abstract CodeEntryType Type{get;}
			public abstract byte[] Code{get; set;}
			public abstract int Length{get;}
			public abstract void WriteCode(BinaryWriter bw);

			public abstract string Message{get;}
			public abstract string HexString{get;}

			public abstract void AddCallRelocation(int iArea, int nOffset, int nSignatureId);
			public abstract void AddRelocation(int iArea, int nOffset);
			public abstract RelocationList RelocList{get;}

			public abstract IBreakpoint BP{get; set;}
		}

		public class Instruction : CompiledCodeEntry
		{
			private byte[] m_byInstruction;
			private RelocationList m_RelocationList = null;
			private IBreakpoint m_Breakpoint = null;
			/// <summary>
			/// -1 means the filler count is undecided. Until then a breakpointed instruction
			/// reserves max(raw length, breakpoint length); e.g. a 2-byte instruction with length 5
			/// counts as 5.
			/// </summary>
			private sbyte m_byBPNops = -1;
			private bool m_bIsSSEInstruction = false;

			public static int sm_nBPLength;

			public Instruction(params byte[] byInstruction)
			{
				m_byInstruction = byInstruction;
			}

			public override CodeEntryType Type{get{return CodeEntryType.Instruction;}}
			public override byte[] Code{get{return m_byInstruction;} set{m_byInstruction = value;}}
			public override int Length
			{
				get
				{
					if (m_Breakpoint != null)
					{
						if (m_byBPNops == -1)
							return System.Math.Max (m_byInstruction.Length, sm_nBPLength);
						return m_byInstruction.Length + m_byBPNops;
					}
					return m_byInstruction.Length;
				}
			}

			/// <summary>
			/// The raw bytes come first, followed by the filler instructions, matching the layout
			/// GenerateDisassembly prints.
			/// </summary>
			public override void WriteCode(BinaryWriter bw)
			{
				bw.Write(m_byInstruction);
				ArrayList nops = GetNOPs();
				if (nops == null)
					return;
				foreach (Instruction n in nops)
					n.WriteCode (bw);
			}

			public override string Message {get{return null;}}
			public override string HexString
			{
				get
				{
					string stBytes = string.Empty;
					for (int i = 0; i < m_byInstruction.Length; i++)
						stBytes += string.Format("{0:X2}", m_byInstruction[i]);
					return stBytes;
				}
			}

			public override void AddCallRelocation(int iArea, int nOffset, int nSignatureId)
			{
				if (m_RelocationList == null)
					m_RelocationList = new RelocationList();

				m_RelocationList.AddCallRelocation(iArea, nOffset, nSignatureId);
			}

			public override void AddRelocation(int iArea, int nOffset)
			{
				if (m_RelocationList == null)
					m_RelocationList = new RelocationList();

				m_RelocationList.AddRelocation(iArea, nOffset);
			}

			public override RelocationList RelocList
			{
				get
				{
					return m_RelocationList;
				}
			}

			public override IBreakpoint BP
			{
				get{return m_Breakpoint;}
				set{m_Breakpoint = value;}
			}

			public sbyte BreakpointNOPs
			{
				get
				{
					return m_byBPNops;
				}

				set
				{
					m_byBPNops = value;
				}
			}

			/// <summary>
			/// Splits the filler into 2-byte instructions followed by at most one 1-byte
			/// instruction; e.g. 5 gives 2+2+1. It returns null when the count is 0 or undecided.
			/// </summary>
			public ArrayList GetNOPs()
			{
				if (m_byBPNops <= 0)
					return null;

				ArrayList list = new ArrayList ();
				int iB = m_byBPNops;
				while (iB > 0)
				{
					if (iB > 1)
					{
						Instruction n = new Instruction (new byte[]{0x21, 0xFF});	// and edi, edi
						list.Add (n);
						iB -= 2;
						continue;
					}
					if (iB == 1)
					{
						Instruction n = new Instruction (new byte[]{0x90});	// nop
						list.Add (n);
						iB--;
						continue;
					}
				}

				return list;
			}

			public bool IsSSEInstruction
			{
				get { return m_bIsSSEInstruction; }
				set { m_bIsSSEInstruction = value; }
			}
		}

		/// <summary>
		/// Holds one 4-byte offset per value from Start to End inclusive; e.g. 10..13 gives 4 slots
		/// and 16 bytes.
		/// </summary>
		public class JumpTable : CompiledCodeEntry
		{
			private long m_lStart;
			private long m_lEnd;
			private string[] m_arLabels;
			private int[] m_arOffsets;
			private TypeClass m_tc;

			public JumpTable(TypeClass tc, long lStart, long lEnd)
			{
				m_tc = tc;
				m_lStart = lStart;
				m_lEnd = lEnd;

				m_arLabels = new string[m_lEnd-m_lStart + 1];
				m_arOffsets = new int[m_lEnd-m_lStart + 1];
			}

			public override CodeEntryType Type{get{return CodeEntryType.JumpTable;}}

			public override byte[] Code
			{
				// Offsets are written with BinaryWriter, so each is little-endian.
				get{byte[] by = new byte[m_arOffsets.Length*4];
					MemoryStream ms = new MemoryStream(by, true);
					BinaryWriter bw = new BinaryWriter(ms);
					for(int i = 0; i < m_arOffsets.Length; i++)
						bw.Write(m_arOffsets[i]);
					bw.Flush();
					ms.Flush();
					return by;
				}
				set{System.Diagnostics.Debug.Assert (false);}
			}

			public override int Length{get{return (int)(m_lEnd - m_lStart + 1) * 4;}}
			public override void WriteCode(BinaryWriter bw){bw.Write(Code);}

			public override string Message {get{return null;} }
			public override string HexString{get {return string.Empty;}}

			public override void AddCallRelocation(int iArea, int nOffset, int nSignatureId){}
			public override void AddRelocation(int iArea, int nOffset){}

			public override RelocationList RelocList{get{return null;}}

			public override IBreakpoint BP
			{
				get {return null;}
				set {	System.Diagnostics.Debug.Assert (false);}
			}

			public long Start{get{return m_lStart;}}
			public long End{get{return m_lEnd;}}
			public TypeClass Typeclass{get{return m_tc;}}

			/// <summary>
			/// Maps a value to its slot by subtracting Start; a later call for the same value
			/// replaces the label.
			/// </summary>
			public void AddLabel(string stLabel, long lValue)
			{
				System.Diagnostics.Debug.Assert(lValue >= m_lStart && lValue <= m_lEnd);
				int iOffset = (int)(lValue - m_lStart);
				m_arLabels[iOffset] = stLabel;
			}

			/// <summary>
			/// Registers every slot's label as used by the last appended entry, so it must run
			/// right after AppendJumpTable.
			/// </summary>
			public void UseLabels(CompiledCode cc)
			{
				for(int i = 0; i < m_arLabels.Length; i++)
				{
					cc.UseLabel(m_arLabels[i]);
				}
			}

			public int Disassemble(int nOffset, int nLine, TextWriter tw)
			{
				//Dissassemble
				int nCurrentOffset = nOffset;
				for(int i = 0; i < Length/4; i++)
				{
					// Shows each stored offset and the address it reaches when added to the
					// table's start.
					tw.WriteLine("{0:D6}      {1:X8}\t{2:X8}\t(@{3:X8})", nLine, nCurrentOffset, m_arOffsets[i], nOffset + m_arOffsets[i]);
					nCurrentOffset += 4;
					nLine++;
				}
				return (Length/4);
			}

			/// <summary>
			/// The distance runs from the end of the table, so adding the table length makes the
			/// offset relative to its start; e.g. 4 slots and a label 20 bytes past the end gives
			/// 36. Every slot with that label gets the same value.
			/// </summary>
			public void ResolveLabel(int nDistance, string stLabel)
			{
				int nLength = Length;
				bool bFound = false;
				for(int i = 0; i < m_arLabels.Length; i++)
				{
					if (m_arLabels[i] == stLabel)
					{
						m_arOffsets[i] = nLength + nDistance;
						bFound = true;
					}
				}
				System.Diagnostics.Debug.Assert(bFound, "Label in jumptable not found");
			}
		}

		public class Constant : CompiledCodeEntry
		{
			private byte[] m_byConstant;
			private RelocationList m_RelocationList = null;

			public Constant(byte[] byConstant)
			{
				m_byConstant = byConstant;
			}

			/// <summary>
			/// The new array is zero-filled, so the extra bytes form the terminator: one for
			/// Encoding.Default and two for any other encoding. For example, "AB" in UTF-16 becomes
			/// 6 bytes.
			/// </summary>
			public Constant(string st, System.Text.Encoding encoding)
			{
				byte[] by = encoding.GetBytes(st);
				int iLen = by.Length;
				if (encoding == System.Text.Encoding.Default)
					iLen ++;	// NullChar at the end
				else
					iLen += 2;	// NullChar at the end

				m_byConstant = new byte[iLen];
				by.CopyTo (m_byConstant, 0);
			}

			public override CodeEntryType Type{get{return CodeEntryType.Constant;}}
			public override byte[] Code{get{return m_byConstant;} set{m_byConstant = value;}}
			public override int Length{get{return m_byConstant.Length;}}
			public override void WriteCode(BinaryWriter bw){bw.Write(m_byConstant);}
			public override string Message {get{return null;} }
			public override string HexString{get{return string.Empty;}}

			public override void AddCallRelocation(int iArea, int nOffset, int nSignatureId)
			{
				if (m_RelocationList == null)
					m_RelocationList = new RelocationList();

				m_RelocationList.AddCallRelocation(iArea, nOffset, nSignatureId);
			}

			public override void AddRelocation(int iArea, int nOffset)
			{
				if (m_RelocationList == null)
					m_RelocationList = new RelocationList();

				m_RelocationList.AddRelocation(iArea, nOffset);
			}

			public override RelocationList RelocList
			{
				get
				{
					return m_RelocationList;
				}
			}

			public override IBreakpoint BP
			{
				get {return null;}
				set {}
			}
		}

		/// <summary>
		/// Carries Comment or Error text and emits no bytes. Because its length is zero, it never
		/// shifts offsets or distances.
		/// </summary>
		public class StringEntry : CompiledCodeEntry
		{
			private string m_stMessage;
			private CodeEntryType m_type;

			public StringEntry(string stMessage, CodeEntryType type)
			{
				m_stMessage = stMessage;
				m_type = type;
			}

			public override CodeEntryType Type{get{return m_type;}}
			public override byte[] Code{get{return null;} set{System.Diagnostics.Debug.Assert (false);}}
			public override int Length{get{return 0;}}
			public override void WriteCode(BinaryWriter bw){}
			public override string Message {get{return m_stMessage;} }
			public override string HexString{get{return string.Empty;}}

			public override void AddCallRelocation(int iArea, int nOffset, int nSignatureId){}
			public override void AddRelocation(int iArea, int nOffset){}

			public override RelocationList RelocList{get{return null;}}

			public override IBreakpoint BP
			{
				get {return null;}
				set {}
			}
		}
	#endregion


	#endregion CompiledCodeEntry related classes and structs

		//========================= ICompiledCode implementation =================
		public int AppendInstruction(params byte[] byInstruction)
		{
			Instruction inst = new Instruction(byInstruction);
			m_alCompiledEntries.Add(inst);

			int iIndex = m_alCompiledEntries.Count - 1;

			// The pending breakpoint goes to this instruction and is then cleared.
			if(m_BPToAdd != null)
			{
				inst.BP = m_BPToAdd;
				m_BPToAdd = null;
			}

			return iIndex;
		}

		/// <summary>
		/// Any pending breakpoint that hasn't yet been attached is replaced.
		/// </summary>
		public void DefineBreakpoint(IExprement expr, ICodeAdapter codeadapter)
		{
			if (expr is ICallExpression2)
				m_BPToAdd = (expr as ICallExpression2).SetCallBreakpoint (0, 0);
			else 	if (codeadapter is ICodeAdapter2)
				m_BPToAdd = (codeadapter as ICodeAdapter2).SetBreakpoint (expr, 0, 0);
			else
				m_BPToAdd = expr.SetBreakpoint(0, 0);
		}
		
		public int AppendConstant(byte[] byConstant)
		{
			m_alCompiledEntries.Add(new Constant(byConstant));
			return m_alCompiledEntries.Count - 1;
		}

		public int AppendConstant(string st, Encoding encoding)
		{
			m_alCompiledEntries.Add(new Constant(st, encoding));
			return m_alCompiledEntries.Count - 1;
		}
		
		public int Appendconstant(byte[] by)
		{
			m_alCompiledEntries.Add(new Constant(by));
			return m_alCompiledEntries.Count - 1;
		}

		public byte[] GetCode(int iIndex)
		{
			return m_alCompiledEntries[iIndex].Code;
		}

		public CompiledCodeEntry this[int i]
		{
			get{return m_alCompiledEntries[i];}
		}

		/// <summary>
		/// Only Instruction and Constant entries accept new bytes; other kinds are left unchanged
		/// without any signal.
		/// </summary>
		public void Replace(int iIndex, byte[] byCode)
		{
			CompiledCodeEntry entry = m_alCompiledEntries[iIndex];
			if (entry.Type != CodeEntryType.Instruction && entry.Type != CodeEntryType.Constant)
				return;

			entry.Code = byCode;
		}

		/// <summary>
		/// Records the failure as an Error entry, which Generate forwards to the parse tree and the
		/// disassembly prints.
		/// </summary>
		public void DebugAssert(bool bAssert, string stMessage)
		{
			if (!bAssert)
				AppendError("Internal Error (Code386): " + stMessage);
		}

		public int AppendJumpTable(CompiledCode.JumpTable jt)
		{
			m_alCompiledEntries.Add(jt);
			return m_alCompiledEntries.Count -1;
		}

		public int AppendComment(string stComment)
		{
			m_alCompiledEntries.Add(new StringEntry(stComment, CodeEntryType.Comment));
			return m_alCompiledEntries.Count - 1;
		}

		public int AppendError(string stError)
		{
			m_alCompiledEntries.Add(new StringEntry(stError, CodeEntryType.Error));
			return m_alCompiledEntries.Count - 1;
		}

		//========================= Label related stuff ==========================
		private Label FindLabel(string stLabel)
		{
			Label lbl = null;
			m_htLabels.TryGetValue(stLabel, out lbl);
			return lbl;
		}

		public string DefineLabel(string stLabel)
		{
			DebugAssert(m_alCompiledEntries.Count > 0, "Resolve labels");
			Label lbl = FindLabel(stLabel);
			if (lbl == null)
			{
				// Binds the label to the last appended entry, so jumps to it land just past that
				// entry.
				lbl = new Label(m_alCompiledEntries.Count - 1, true, stLabel);
				m_htLabels.Add(lbl.LabelText, lbl);
				return stLabel;
			}

			lbl.Defined = true;
			// Completes a label that was created by an earlier forward use, or moves an existing
			// definition.
			lbl.InstructionIndex = m_alCompiledEntries.Count - 1;
			return stLabel;
		}

		public string UseLabel(string stLabel)
		{
			DebugAssert(m_alCompiledEntries.Count > 0, "Resolve labels");
			Label lbl = FindLabel(stLabel);
			if (lbl == null)
			{
				lbl = new Label(-1, false, stLabel);
				// The use is the last appended entry, so the jump or jump table must be appended
				// before calling this.
				lbl.AddUsage(m_alCompiledEntries.Count - 1);
				m_htLabels.Add(lbl.LabelText, lbl);
				return stLabel;
			}

			lbl.AddUsage(m_alCompiledEntries.Count - 1);
			return stLabel;
		}

		public void AddCallRelocation(int iInstructionIndex, int iArea, int nOffsetInInstruction, int nSignatureId)
		{
			// Offsets are relative to the entry; Generate shifts them by the entry's stream
			// offset.
			m_alCompiledEntries[iInstructionIndex].AddCallRelocation(iArea, nOffsetInInstruction, nSignatureId);
		}

		public void AddRelocation(int iInstructionIndex, int iArea, int nOffsetInInstruction)
		{
			m_alCompiledEntries[iInstructionIndex].AddRelocation(iArea, nOffsetInInstruction);
		}

		public Stream GetCode()
		{
			// Returns the live stream with its position wherever the last read or write left it.
			return m_msCodeStream;
		}

		public bool GetFlag(CompiledCodeFlags flag)
		{
			// True only when every bit of the given flag is set.
			return (m_flags & flag) == flag;
		}

		public void SetFlag(CompiledCodeFlags flag, bool bSet)
		{
			if(bSet)
			{
				m_flags |= flag;
				return;
			}
			m_flags &= ~flag;
		}

		public void ClearListEntries()
		{
			// no need to
		}

		public void FinishRelocations(ICompileContext comcon)
		{
			// not required
		}

		/// <summary>
		/// Appends filler to the end of an already generated stream. The generator emits the filler
		/// into the entry list, and only the newly added entries are written here.
		/// </summary>
		public void PadWithNops(int nSizeBytes)
		{
			if (nSizeBytes == 0)
				return;

			BinaryWriter bw = new BinaryWriter(m_msCodeStream);
			bw.Seek(0, SeekOrigin.End);
			bool bTemp = false;
			// When the entries were dropped after Generate, a temporary list collects the filler
			// and is discarded again afterwards.
			if (m_alCompiledEntries == null)
			{
				m_alCompiledEntries = new LList<CompiledCodeEntry>();
				bTemp = true;
			}
			int n = m_alCompiledEntries.Count;
			m_codegen.CPU.CodeNops(nSizeBytes);
			for (int i = n; i < m_alCompiledEntries.Count; ++i)
			{
				CompiledCodeEntry cce = m_alCompiledEntries[i];
				System.Diagnostics.Debug.Assert (cce.Type == CodeEntryType.Instruction);
				cce.WriteCode(bw);
			}
			if (bTemp)
			{
				m_alCompiledEntries.Clear();
				m_alCompiledEntries = null;
			}
		}
	}
}
