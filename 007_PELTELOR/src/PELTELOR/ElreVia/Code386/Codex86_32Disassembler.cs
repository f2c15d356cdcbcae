using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Code386
{
  /// <summary>
  /// Class for disassebling X86_32 code.
  /// <br> Used the disassembler library <b>x86-64-disassembler.dll</b>.
  /// </summary>
  internal class Codex86_32Disassembler
  {
    /// <summary>
    /// overlay dll function for disassembling 1 instruction
    /// </summary>
    /// <param name="byInstruction">byte array for 15 byte instruction </param>
    /// <param name="uiInstructionLen">actual instruction length</param>
    /// <param name="uiInstructionAddress">current instruction address</param>
    /// <param name="sbOutputBuffer">string output buffer</param>
    /// <param name="nBufferSize">size of the string output buffer</param>
    /// <param name="bx86_64">true for disable for X64 code</param>
    /// <returns>length of instruiction</returns>
    [DllImport(".\\" + "x86-64-Disassembler.dll",
                        EntryPoint = "Disassemble", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
    private static extern int Disassemble(byte[] byInstruction, uint uiInstructionLen, uint uiInstructionAddress, StringBuilder sbOutputBuffer, int nBufferSize, bool bx86_64);

    /// <summary>
    /// Stays false when the library file is absent, and then DisassembleCodeBuffer returns false at
    /// once and DisassembleInstruction returns 0 without touching the stream.
    /// </summary>
    private static bool s_bDllAvailable = false;
    /// <summary>
    /// One shared output buffer, cleared per instruction, so disassembly is not reentrant across
    /// threads; its capacity of 100 matches the size passed to the native call.
    /// </summary>
    private static StringBuilder s_sbInstruction = new StringBuilder(100);
    static Codex86_32Disassembler()
    {
      if (AuthFile.Exists(".\\\\" + "x86-64-Disassembler.dll"))
      {
        s_bDllAvailable = true;
      }
    }

    /// <summary>
    /// Writes one listing line per instruction, with source text before each breakpoint address,
    /// decoded string constants after a call that jumps over inline data, and the called signature
    /// after an indirect call through a function pointer. Returns false only when the library or an
    /// argument is missing.
    /// </summary>
    public static bool DisassembleCodeBuffer(
      ICompileContext12 cin,
      Stream streamCodeBuffer, IBreakpointList bpTable, ICompiledPOU5 cpou, TextWriter tw)
    {
      if (! s_bDllAvailable) return false;
      if ( (object)cpou == null || (object)bpTable == null) return false;
      uint uiInstructionAddress = 0;
      uint  uiPouStartAddress = 0;
      if ((object)cpou.CompiledCode != null && (object)cpou.CompiledCode.Location != null)
      {
        uiPouStartAddress = (uint)cpou.CompiledCode.Location.Offset;
      }
      APEnvironment.LanguageModelMgr.AllPreCompileContexts(true, false);
      // Any exception ends the listing quietly; lines already written stay in the writer and the
      // method still returns true.
      try
      {
        byte[] bytesPrevious = null;
        while (true)
        {
          IBreakpoint bp = null;
          if (bpTable != null)
          {
            bp = bpTable.GetByCodePosition((int)uiInstructionAddress);
          }
          bool bBreakpoint = (bp != null);
          if (bp != null)
          {
            ISourcePosition srp = cpou.GetSourcePositionOfBreakpoint(bp);
            IPreCompileContext pcc = null;
            IExprement ex = APEnvironment.LanguageModelMgr.FindExpressionAtSourcePosition(srp, WhatToFind.findSmallestExpression, ref pcc);
            if (ex != null)
            {
              // come to readable source 
              string stSource = ex.ToString();

              // When the expression text holds more than one carriage return it is cut two
              // characters after the first one, which keeps the first line and its line break.
              int naRIndex = stSource.IndexOf('\r');
              int naA = stSource.LastIndexOf('\r');
              if (naRIndex >= 0 && naRIndex != naA)
              {
                stSource = stSource.Remove(naRIndex + 2);
              }
              tw.Write(stSource);
            }
          }

          int iInstructionLength = DisassembleInstruction(streamCodeBuffer, uiInstructionAddress, uiPouStartAddress, bBreakpoint, out string stLine, out byte[] bytes);
          tw.WriteLine(stLine);
          // A call with opcode E8 is used to skip over inline data: its 32-bit relative target
          // equals the length of a string constant stored right after it, and the return address
          // pushed is the string's address.
          if ((bytes != null) && (bytes[0] == 0xE8))
          {
            //call instruction  
            BinaryReader br = new BinaryReader(new MemoryStream(bytes, 1, iInstructionLength-1));
            uint uiRelativeAddress = br.ReadUInt32();
            // The stream is repositioned past the call; DisassembleInstruction sets its own
            // position later, so this move does not disturb the next step.
            streamCodeBuffer.Position = uiInstructionAddress + iInstructionLength;
            br = new BinaryReader(streamCodeBuffer);
            byte[] bySubExpression = br.ReadBytes((int)uiRelativeAddress);

            string stExpression;
            // A zero second byte is taken as UTF-16 text, otherwise as single-byte text; in both
            // cases the last two bytes are dropped as the terminator. Example: 'A' in UTF-16 with
            // terminator is 41 00 00 00, length 4, decoded from 2 bytes.
            if ((bySubExpression.Length >= 2) && (bySubExpression[1] == 0))
            {
              stExpression = System.Text.Encoding.Unicode.GetString(bySubExpression, 0, bySubExpression.Length - 2);
            }
            else if (bySubExpression.Length == 1)
            {
              stExpression = "Leerstring";
            }
            else
            {
              stExpression = System.Text.Encoding.Default.GetString(bySubExpression, 0, bySubExpression.Length - 2);
            }
            tw.WriteLine("stringconstant: " + stExpression);
            // Adding the data length makes the next loop pass start after the string rather than
            // decoding its bytes as instructions.
            iInstructionLength += (int)uiRelativeAddress;
          }
          // A 'call eax' (FF D0) directly after 'mov eax, [abs32]' (A1 plus four address bytes)
          // calls through a function pointer whose address sits in bytes 1 to 4 of the previous
          // instruction, little-endian.
          if ((bytes != null) && (bytes.Length>=2) && (bytes[0] == 0xFF) && (bytes[1] == 0xD0) && 
              (bytesPrevious != null) && (bytesPrevious[0] == 0xA1) && (bytesPrevious.Length >= 5))
          {
            // in case of 'call eax' look if we have a preceeding 'mov eax, [FP]' to determine the called FP

            IntegerUnion iu = new IntegerUnion();
            iu.m_byte0 = bytesPrevious[1];
            iu.m_byte1 = bytesPrevious[2];
            iu.m_byte2 = bytesPrevious[3];
            iu.m_byte3 = bytesPrevious[4];
            int nFpAddress = iu.m_int0;
            if (cin != null)
            {
              ISignature sig = cin.GetSignature("IMPLICIT_FUNCTION_POINTERS");
              if (sig != null)
              {
                foreach(IVariable variable in sig.All)
                {
                  if (variable.DataLocation != null && variable.DataLocation.Offset == nFpAddress)
                  {
                    // Only names that split into exactly four parts on "__" are matched, and the
                    // second part must be the numeric signature id.
                    string[] stSplit = variable.Name.Split(new string[] { "__" }, StringSplitOptions.None);

                    if (stSplit.Length == 4 && int.TryParse(stSplit[1], out int nSignatureId))
                    {
                      ISignature sigCalled = cin.GetSignatureById(nSignatureId);
                      if (sigCalled != null)
                      {
                        string stOrgName = sigCalled.OrgName;
                        if (sigCalled.ParentSignatureId != -1)
                        {
                          // otherwise it's a global action 
                          ISignature sigParent = cin.GetSignatureById(sigCalled.ParentSignatureId);
                          if (sigParent != null)
                          {                           
                            stOrgName = sigParent.OrgName + "." + sigCalled.OrgName;
                          }                          
                        }
                        string stSignatureAddress = String.Format("{0}@{1}", stOrgName, sigCalled.LibraryPath);
                        tw.WriteLine("call of signature: " + stSignatureAddress);
                      }
                    }
                  }
                }
              }
            }
          }
          // A length of zero or less, from a decode failure or a read past the end, still moves
          // one byte on so the loop cannot repeat the same address forever.
          if (iInstructionLength <= 0) 
          {
            iInstructionLength = 1; // avoid exception
          }
          uiInstructionAddress += (uint)iInstructionLength;
          if (uiInstructionAddress >= streamCodeBuffer.Length)
          {
            break;
          }
          // Remembered only at the end of the loop, so a call-eax check always looks at the
          // instruction just before it.
          bytesPrevious = bytes;
        }
      }
      catch { }


      return true;
    }

    /// <summary>
    /// Disassemble one X86_32 instruction from the avaliable code buffer
    /// </summary>
    /// <param name="streamCodeBuffer">Stream must be positioned at correct starting address </param>
    /// <param name="uiInstructionAddress">current instruction address (address at which is to dissassemle) </param>
    /// <param name="uiPOUStartAddress">start address of the program organization unit (pou) to which the instruction belongs
    ///                               (for apllication  = 0) </param>
    /// <param name="bBreakpoint">true, if a breakpoint is set for this address</param>
    /// <param name="stLine">output string row with disassembed instruction (current address, instruction bytes and instruction string)</param>
    /// <param name="codebytes">instructions bytes </param>
    /// <returns>length, number of actual instruction bytes </returns>
    public static int DisassembleInstruction(Stream streamCodeBuffer, uint uiInstructionAddress, uint uiPOUStartAddress,
                                             bool bBreakpoint, out string stLine, out byte[] codebytes)
    {


      string stBreakpoint = "  ";
      if (bBreakpoint) stBreakpoint = "BP";
      s_sbInstruction.Length = 0;
      stLine = string.Empty;
      codebytes = null;
      // An address at or past the end gives length 0 and an empty line, with codebytes left null.
      if (streamCodeBuffer.Length <= uiInstructionAddress) return 0;

      int iInstructionLength = 0;
      if (s_bDllAvailable)
      {
        // Always 15 bytes so the decoder can read the longest x86 encoding; bytes past the
        // stream's end stay zero.
        codebytes = new byte[15]; // maximum instruction length = 15 byte 
        streamCodeBuffer.Position = uiInstructionAddress;
        for (int i = 0; i < 15; i++)
        {
          if ((uiInstructionAddress + i) < streamCodeBuffer.Length)
          {
            codebytes[i] = (byte)streamCodeBuffer.ReadByte();
          }
        }

      

        iInstructionLength = Disassemble(codebytes, 15, uiInstructionAddress, s_sbInstruction, 100, false);
        string stByteList = string.Empty;
        for ( int i=0; i < iInstructionLength; i++ )
        {
          stByteList += string.Format("{0:X2}", codebytes[i]);
        }

        // The printed address adds the POU start, so addresses are absolute while
        // uiInstructionAddress stays relative to the buffer. Example: offset 0x10 in a POU at
        // 0x2000 prints 00002010.
        stLine = string.Format("{0:X8} {1} {2,-20}: {3}",
                uiInstructionAddress + uiPOUStartAddress, stBreakpoint, stByteList, s_sbInstruction.ToString());

      }
      return iInstructionLength;
    }
  }
}
