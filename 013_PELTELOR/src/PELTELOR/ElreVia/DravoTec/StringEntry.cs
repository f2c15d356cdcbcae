/*
 * A zero-size entry that carries text into the code listing without emitting bytes. Disassemble
 * copies the text as one line. ErrorMessage returns the same text only when the type is
 * StringEntryType.Error, and null for any other type.
 */
using System.IO;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Text;

namespace PELTELOR.ElreVia.DravoTec
{
	internal class StringEntry : 
		IxPICCompiledCodeEntry, 
		IRiscCompiledCodeEntry
	{
		private string m_stText = string.Empty;
		private StringEntryType m_type = StringEntryType.Error;
		
		public StringEntry(StringEntryType type, string st)
		{
			m_type = type;
			m_stText = st;
		}

		#region IRiscCompiledCodeEntry Members

		public uint CodeSize
		{
			get
			{
				// With zero size, this entry does not shift the offsets of the entries that follow
				// it.
				return 0;
			}
		}

		public void WriteCode(BinaryWriter bw, IRiscBackEnd BackEnd)
		{
		}

		public bool IsInstruction()
		{
			return false;
		}

		/// <summary>
		/// See documentation for IRiscCompiledCodeEntry.Breakpoint
		/// </summary>
		public IBreakpoint Breakpoint
		{
			get
			{
				return null;
			}
			set
			{
			}
		}
		

		public bool ResolveLabel(int nDistance, string stLabel, IRiscBackEnd BackEnd)
		{
			return false;
		}

		public void AddRelocations(IRiscRelocationList rl, int nCurrentOffset)
		{
		}

		public virtual void AddBreakpointSuccessors(int nCurrentOffset, IRiscCompiledCode rcc)
		{
		}

		public bool Disassemble(uint uiStartAddress, StringBuilder sb, IRiscBackEnd BackEnd)
		{
			sb.Append(m_stText + "\r\n");
			return true;
		}

		public string ErrorMessage
		{
			get
			{
				// Example: an Error entry with text "bad operand" reports "bad operand", while the
				// same text under another type reports null.
				if (m_type == StringEntryType.Error)
				{
					return m_stText;
				}
				return null;
			}
		}
		#endregion

		public bool IsBranch()
		{
			return false;
		}
	}
}
