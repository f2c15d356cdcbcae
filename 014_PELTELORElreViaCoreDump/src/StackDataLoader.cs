using System;
using V3 = PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.CoreDump
{
	internal class StackDataLoader
	{
		#region members
		private Guid _appGuid = Guid.Empty;
		private IOnlineApplication _onlApp;
		private int _pointerSize;
		#endregion
		#region methods
		internal StackDataLoader(Guid appGuid, int pointerSize)
		{
			this._appGuid = appGuid;
			this._onlApp = SystemInstances.OnlineMgr.GetApplication( this._appGuid );
			this._pointerSize = pointerSize;
		}


		/// <summary>
		/// Returns the raw stack frames; bIncomplete is set when the frames were rebuilt through
		/// monitoring rather than read by the stack service.
		/// </summary>
		internal bool ReadStackValues(ICallStackEntry[] callStack, out RawStackFrame[] stackFrames, out bool bIncomplete)
		{
			LList<RawStackFrame> stack = new LList<RawStackFrame>();
			bool bSucceed = false;
			bIncomplete = false;

			// zuerst die normale methode versuchen
			bSucceed = this.ReadRawStack( stack );

			// the multidump command only reads the data within the section MainMemStart und MainMemEnd
			// therefore local variables outside this section will be missing in the dump
			// at least the function block that caused the exception will be always complete because it is local to the application
			// this is why we do us this artificial stackdump as an emergency solution if the entry
			// in the callstack is a POU
			if (!bSucceed && (callStack.Length > 0))
			{
				// Only the innermost call-stack entry is rebuilt, because it is the one whose
				// frame holds the failing block.
				ICallStackEntry2 cse = callStack[0] as ICallStackEntry2;
		
				if ((cse != null) && IsCallstackEntryOnStack(cse))
				{
					bSucceed = ReadStackThroughMonitoring(cse, stack);
					bIncomplete = true;
				}
			}

			stackFrames = stack.ToArray();
			return bSucceed;
		}

		/// <summary>
		/// decodes whether a callstackentry is a POU that is on the stack
		/// if it is a Fucntion we will return true, if this function returns false we cannot guarantee that the
		/// stackframe has been correctly allocated on the PLC
		/// </summary>
		/// <param name="csEntry"></param>
		/// <returns></returns>
		private bool IsCallstackEntryOnStack(ICallStackEntry2 csEntry)
		{
			ICompileContext10 c = ((ILanguageModelManager2)SystemInstances.LanguageModelMgr).GetReferenceContextIfAvailable( _appGuid) as ICompileContext10;
			if (c == null)
				return false;

			// if we have ICompiled POU we also have an ICompileContext2
			if ((csEntry.LocationInformation != null) && 
				(csEntry.LocationInformation.CompiledPOU != null))
			{
				ICompiledPOU p = csEntry.LocationInformation.CompiledPOU;
				ISignature s = c.GetSignatureById(p.SignatureId);

				// not handled
				if (s.Name == "__MAIN")
					return false;

				// Functions and function block instances are the signature types taken as having a
				// frame on the stack; any other type returns false.
				if (s.POUType == Operator.SigFunc)
					return true;

				if (s.POUType == Operator.SigFubl_Inst)
					return true;

			}

			// for the rest, we don't know if they are on the stack. We better return false
			return false;
		}

		/// <summary>
		/// Frames are appended to the list in reply order; frames already added stay in the list
		/// even if a later tag reports failure.
		/// </summary>
		private bool ReadRawStack( LList<RawStackFrame> stackFrames )
		{
			bool bOpenCmdSupportet = true;

			try
			{
				IOnlineDevice onlDevice = this._onlApp.OnlineDevice;
				ITaggedServiceWriter sWriter = onlDevice.CreateService( 0x1F, 0x01 );
				IDataNodeWriter dnw = sWriter.AddDataTag( 0x02, ContentAlignment.Align40 );
				dnw.Write( this._onlApp.ApplicationSessionId );

				IServiceReader sReader = onlDevice.ExecuteService( sWriter );

				foreach( IServiceTagReader tag in sReader )
				{
					// Each tag 0x83 is one frame with sub-tags for size (0x04), pointer (0x06) and
					// data (0x05); a missing sub-tag leaves the frame default.
					if( tag.TagId == 0x83 )
					{
						RawStackFrame frame = new RawStackFrame();
						foreach( IServiceTagReader tagSub in tag )
						{
							if( tagSub.TagId == 0x04 )
							{
								frame.Size = (uint) tagSub.ReadUInt();
							}
							else if( tagSub.TagId == 0x06 )
							{
								if( this._pointerSize == 4 )
								{
									frame.Pointer = tagSub.ReadUInt();
								}
								else
								{
									frame.Pointer = tagSub.ReadULong();
								}
							}
							else if( tagSub.TagId == 0x05 )
							{
								frame.Data = (byte[]) tagSub.ReadBytes();
							}
						}
						stackFrames.Add( frame );
					}
					else if( tag.TagId == 0xFF7F )
					{
						bOpenCmdSupportet = false;	// hat nicht funktioniert
						break;
					}
				}
			}
			catch( Exception )
			{
				bOpenCmdSupportet = false;
			}
			return bOpenCmdSupportet;
		}

		/// <summary>
		/// constructs a stack frame artificially to get as much information as possible 
		/// into the dump
		/// </summary>
		/// <param name="csEntry"></param>
		/// <param name="stackFrames"></param>
		/// <returns></returns>
		private bool ReadStackThroughMonitoring(ICallStackEntry2 csEntry, LList<RawStackFrame> stackFrames)
		{
			ICompileContext10 c = ((ILanguageModelManager2)SystemInstances.LanguageModelMgr).GetReferenceContextIfAvailable( _appGuid) as ICompileContext10;
			if (c == null)
				return false;
			
			IDataLocationInformation csInfo = csEntry.LocationInformation;
			if ((csInfo == null) || (csInfo.CompiledPOU == null))
				return false;

			ISignature signature = c.GetSignatureById(csInfo.CompiledPOU.SignatureId);

			// The buffer is sized for the callee part followed by the signature's own variables;
			// LoadVariables can still grow it.
			byte[] raw = new byte[signature.CalleeSize + signature.Size];

			// Monitoring paths need the instance expression when one is known, otherwise the POU
			// name.
			string name = (csInfo.VarRef != null) ? csInfo.VarRef.WatchExpression.ToString() : signature.Name;  
            LoadVariables(signature.Outputs, signature.CalleeSize, name, ref raw);
            LoadVariables(signature.Inputs, signature.CalleeSize, name, ref raw);
			LoadVariables(signature.Locals, signature.CalleeSize, name, ref raw);

			//  remainign number of bytes in raw
			int restSize = raw.Length - signature.CalleeSize; 

			byte[] callee = new byte[signature.CalleeSize];
			byte[] rest   = new byte[restSize];
			
			Array.Copy(raw, 0, callee, 0, signature.CalleeSize);
			Array.Copy(raw, signature.CalleeSize, rest, 0, restSize);
			
			RawStackFrame restFrame = new RawStackFrame();
			restFrame.Data = rest;
			restFrame.Size = (uint) rest.Length;

			RawStackFrame calleeFrame = new RawStackFrame();
			calleeFrame.Data = callee;
			calleeFrame.Size = (uint)callee.Length;
			calleeFrame.Pointer = csEntry.StackPointer;
			// Only the callee frame carries the stack pointer, and it is added before the rest
			// frame so the two stay in memory order.
			stackFrames.Add(calleeFrame);
			stackFrames.Add(restFrame);
			
			return true;
		}

        /// <summary>
        /// Each variable is copied to its stack-relative offset shifted by baseOffset; the
        /// destination grows when a variable ends past its current length, and a failed read throws
        /// out of the loop.
        /// </summary>
        private void LoadVariables(IVariable[] vars, int baseOffset, string stPOUName, ref byte[] destination)
        {
            foreach (IVariable v in vars)
			{
				IVarRef r = SystemInstances.LanguageModelMgr.GetVarReference(_appGuid, stPOUName, v.Name);
				byte[] varData = RawDataLoader.LoadFromOnlineApplication(_onlApp, r);

				int start = baseOffset + ((IStackRelativeAddressInfo)r.AddressInfo).Offset;
				int coredmpArraySizeTmp = start + r.AddressInfo.Size;
				if (destination.Length < coredmpArraySizeTmp)
				{
					Array.Resize(ref destination, coredmpArraySizeTmp);
				}

				Array.Copy(varData, 0, destination, baseOffset + ((IStackRelativeAddressInfo)r.AddressInfo).Offset, r.AddressInfo.Size);
			}
		}
		#endregion
	}
}
