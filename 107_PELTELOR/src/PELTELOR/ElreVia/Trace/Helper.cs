/*
 * Gathers static utilities for the trace feature. They turn trace record settings into packet and
 * trigger flags, and parse type and expression text through one shared scanner and parser. They
 * resolve expressions to address information relative to a device-and-application instance path,
 * size trace variables, and post messages into the trace message category. Type sizing runs from
 * CompiledType through ParseType, and variable sizing uses either a parameter lookup or expression
 * info from the trace object's type helper. GetAddressInfo relies on GetInstancePath, which climbs
 * the object tree with GetParentDevice.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TraceObject;
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.Trace
{
	
	
	internal abstract class Helper
	{

		#region Static methods

		/// <summary>get packet flags from TraceRec object</summary>
		/// <param name="tr">TraceRec object</param>
		/// <returns>packet flags</returns>
		static public PacketFlags GetPacketFlags( TraceRec tr )
		{
			// pf starts empty, so the result holds only the bits set below: a time-unit flag, the
			// start flag when Autostart is on, and the trigger-condition flag.
			PacketFlags pf = 0;
			if( tr.MicroSeconds )
				pf |= PacketFlags.PF_MS; // old device
			else
				pf |= PacketFlags.PF_NS; // new device
			if( tr.Autostart )
				pf |= PacketFlags.PF_STARTDOWN;
			else
				pf &= ~PacketFlags.PF_STARTDOWN;
			// A condition made only of whitespace counts as no condition, so PF_TRIGGERCONDITION
			// is not set for it.
			if( tr.Condition.Trim() != "" )
				pf |= PacketFlags.PF_TRIGGERCONDITION;
			return pf;
		}/*GetPacketFlags*/

		static public void SetPropertiesAccordingPacketFlags( ITraceRecord tr )
		{
			// Only the microsecond setting is restored from the flags; other record properties are
			// left as they are.
			if(( tr.pfPacketFlags & PacketFlags.PF_MS ) != 0 )
				tr.bMicroSeconds = true; // old device
			else
				tr.bMicroSeconds = false; // new device
		}/*SetPropertiesAccordingPacketFlags*/

		static public TriggerFlags GetTriggerFlags( TraceRec tr )
		{
			// Without TF_AUTSTART all other trigger bits are dropped and TF_NONE is returned; with
			// it, the record's bits are kept and TF_TRIGGERTAG is added.
			if(( tr.TriggerFlags & TriggerFlags.TF_AUTSTART ) == 0 ) 
				return TriggerFlags.TF_NONE;
			return tr.TriggerFlags | TriggerFlags.TF_TRIGGERTAG;
		}

		/// <summary>
		/// The scanner and parser are created once and shared by ParseType and ParseExpression;
		/// each call re-initialises the scanner with new text, so one parse has to finish before
		/// the next one starts.
		/// </summary>
		static private IScanner      s_scanner = APEnvironment.LanguageModelMgr.CreateScanner( "", false, false, false, false );
		static private IParser3      s_parser  = APEnvironment.LanguageModelMgr.CreateParser( s_scanner ) as IParser3;
		static private Int64Union    s_union   = Int64Union.Empty();

		static public ICompiledType ParseType( string stType )
		{
			Helper.s_scanner.Initialize( stType );
		
			return Helper.s_parser.ParseTypeDeclaration();
		}/*ParseType*/

		static public IExpression ParseExpression( string stExpression )
		{
			Helper.s_scanner.Initialize( stExpression );
		
			return Helper.s_parser.ParseExpression();
		}/*ParseExpression*/

		static public ICompiledType CompiledType( IType t )
		{
			// An IType that already is a compiled type is returned as is; any other is rebuilt by
			// parsing the name of its type class as a type declaration.
			ICompiledType ct = t as ICompiledType;
			if( ct != null )
				return ct;

			string s = t.Class.ToString();
			switch( t.Class )
			{
				case TypeClass.DATE_AND_TIME:
					s = "DATE_AND_TIME";
					break;
				case TypeClass.TIME_OF_DAY:
					s = "TIME_OF_DAY";
					break;
			}//switch
			return Helper.ParseType( s );
		}/*CompiledType*/

		static public ICompiledType CompiledTypeFromClass( TypeClass tc )
		{
			// Works like CompiledType but starts from a bare type class, so no IType object is
			// needed.
			string s = null;
			switch( tc )
			{
				case TypeClass.DATE_AND_TIME:
					s = "DATE_AND_TIME";
					break;
				case TypeClass.TIME_OF_DAY:
					s = "TIME_OF_DAY";
					break;
				default:
					s = tc.ToString();
					break;
			}//switch
			return Helper.ParseType( s );
		}
		
		/// <summary>ermittle Typgröße</summary>
		/// <param name="t">Datentyp</param>
		/// <returns>Anzahl Bytes</returns>
		static public uint GetTypeSize( IType t )
		{
			// Size is asked with a null argument; a type that cannot be compiled yields 0 bytes.
			ICompiledType ct = Helper.CompiledType( t );

			if( ct != null )
				return (uint)ct.Size( null );

			return 0;
		}/*GetTypeSize*/

		/// <summary>für l_stExp die Adressinformationen sowie den ausgewerteten Ausdruck nach l_exp terminieren</summary>
		/// <param name="stExp">auszuwertender Ausdruck</param>
		/// <param name="ai">liefert die Adressinformationen</param>
		/// <param name="exp">liefert l_stExp als ausgewerteten Ausdruck</param>
		/// <returns>ERR_OK: l_ai und l_exp sind nachgeführt</returns> 
		static public TraceVarResult GetAddressInfo( Guid gdApp, string stExp, out IAddressInfo ai, out IExpression exp )
		{
			// Both out values start as null so callers see null on every early error path; ai is
			// set only when parsing and address resolution both succeed.
			exp = null;
			ai  = null;
			// expession einlesen
			LanguageModelUtilities.ICompileUtilities comp = APEnvironment.LanguageModelUtilities.CompileUtils;
			IEnumerable<IMessage> messages;
			exp = comp.ParseAndTypifyExpression( gdApp, stExp, -1, out messages );

			// The first message with Error or FatalError severity decides the result, and its text
			// becomes the detail of InvalidExpression; warnings are ignored.
			IMessage msg = Fun.Find( (IMessage msg_) => (msg_.Severity == Severity.Error || msg_.Severity == Severity.FatalError), messages );
			if( msg != null )
                return TraceVarResult.Error(ETraceVarResult.InvalidExpression,msg.Text);

			if( exp == null )
				return TraceVarResult.Error( ETraceVarResult.InvalidExpression, "Internal error" );

			LanguageModelUtilities.IAddressInfoCreator addressInfoCreator = comp.CreateAddressInfoCreator();
            string instancePath = Helper.GetInstancePath( gdApp );
			string message;
			// When the creator returns no address info, its message is passed on as the error
			// detail.
			ai = addressInfoCreator.GetAddressInfo( instancePath, exp, out message );
			if( ai == null )
				return TraceVarResult.Error( ETraceVarResult.InvalidExpression, message );

			return TraceVarResult.OK();
		}/*GetAddressInfo*/

		static public string GetInstancePath( Guid gdApp )
		{
			// The application is always looked up in the primary project.
			int      nPrj    = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			IMetaObjectStub mosApp  = APEnvironment.ObjectMgr.GetMetaObjectStub( nPrj, gdApp );
			IMetaObjectStub mosDev  = Helper.GetParentDevice( mosApp );
			System.Diagnostics.Debug.Assert( mosDev != null, "mosDev != null" );
			// The path ends with a dot, e.g. device Dev and application App give "Dev.App.".
			return mosDev.Name + "." + mosApp.Name + ".";
		}/*GetInstancePath*/

		static private IMetaObjectStub GetParentDevice( IMetaObjectStub mos )
		{
			System.Diagnostics.Debug.Assert( mos != null, "mos != null" );

			// Walks up parent links until an object whose type implements IDeviceObject is found;
			// the start object itself is returned if it is a device, and null comes back once an
			// object with an empty parent guid is reached.
			while( !typeof( IDeviceObject ).IsAssignableFrom( mos.ObjectType ) )
			{
				if( mos.ParentObjectGuid == Guid.Empty )
					return null;
				mos = APEnvironment.ObjectMgr.GetMetaObjectStub( mos.ProjectHandle, mos.ParentObjectGuid );			
			}//while

			return mos;
		}/*GetParentDevice*/

		static public void ClearMessages()
		{
			IMessageCategory msgCategory = TraceMessageCategory.Singleton;
			// Removes the messages of the trace category only; messages of other categories stay.
			APEnvironment.MessageStorage.ClearMessages( msgCategory );
		}/*ClearMessages*/

		static public void AddMessage( IMetaObject moTrace, string stMsg, long lPosition, short nLength, string stAdditionalText, Severity severity )
		{
			IMessageCategory msgCategory = TraceMessageCategory.Singleton;

			// The extra text is joined with one space, so AddError, which passes an empty extra
			// text, produces a message ending in a space.
			string text = stMsg + " " + stAdditionalText;
			TraceMessage msg = new TraceMessage( moTrace.ProjectHandle, moTrace.ObjectGuid, text, lPosition, nLength, severity );
			APEnvironment.MessageStorage.AddMessage( msgCategory, msg );
		}/*AddMessage*/

		static public void AddError( IMetaObject moTrace, string stMsg, long lPosition, short nLength )
		{
			Helper.AddMessage( moTrace, stMsg, lPosition, nLength, "", Severity.Error);
		}/*AddError*/
		static public long Pos( InputPosition ip, int iVar, short sOffset )
		{
			// The variable index counts only for T_INPUTVAR and is shifted by one, so index 0
			// still differs from the 0 used for no variable.
			int iV = ip == InputPosition.T_INPUTVAR ? iVar + 1 : 0;
			// The offset goes into the upper 32 bits and iV * 100 plus the input position into the
			// lower ones; e.g. T_INPUTVAR with iVar 2 and offset 5 gives (5 << 32) plus 300 plus
			// the T_INPUTVAR value.
			return ((long)sOffset) << 32 | (iV * 100 + (int)ip);
		}
		static public long Pos( InputPosition ip, int iVar )
		{
			return Helper.Pos( ip, iVar, 0);
		}
		static public long Pos( InputPosition ip )
		{
			return Helper.Pos( ip, -1, 0);
		}
		static public string GetApplicationName(IMetaObject moTrace)
		{
            // The parent of the trace object is looked up by its parent guid, and an empty name
            // comes back when no stub is found.
            IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(moTrace.ProjectHandle, moTrace.ParentObjectGuid);

            if (mos != null)
            {
                return mos.Name;
            }

            return string.Empty;
        }
        static public bool IsTraceType(TypeClass tc)
        {
            // Strings, interfaces, methods, references and pointers are rejected; every other type
            // class counts as traceable.
            switch (tc)
            {
                case TypeClass.STRING:
                case TypeClass.WSTRING:
                case TypeClass.INTERFACE:
                case TypeClass.METHOD:
                case TypeClass.REFERENCE_TO:
                case TypeClass.POINTER_TO:
                    return false;
            }
            return true;
        }
        public static ICompileContext4 GetCompileContext(Guid guidApplication)
        {
            ICompileContext c1 = APEnvironment.LanguageModelMgr.GetCompileContext(guidApplication);
            // Null when the context does not support ICompileContext4, which makes CreateScope
            // return null too.
            return c1 as ICompileContext4;
        }
        public static IScope CreateScope(Guid guidApplication)
        {
            ICompileContext4 c4 = GetCompileContext(guidApplication);
            if (c4 == null)
                return null;
            return c4.CreateGlobalIScope();
        }

        public static IIECExprInfo GetExprInfoPre(IMetaObject moTrace, string stExpr)
        {
            // The trace object's parent guid is used as the application guid for the expression.
            Guid guidApp = moTrace.ParentObjectGuid;
            ITraceTypeHelper th = GetTypeHelper(moTrace);
            if (th == null)
                return null;
            return th.GetIECExprInfo(stExpr, guidApp);
        }
        public static bool ContainsPointerDeref(IMetaObject moTrace, string stExp)
        {
            ITraceTypeHelper2 th = GetTypeHelper(moTrace);
            return th == null ? false : th.ContainsPointerDeref(stExp);
        }
        public static ITraceTypeHelper2 GetTypeHelper(IMetaObject moTrace)
        {
            // Null when the object is not an ITraceObject7 or its type helper is not an
            // ITraceTypeHelper2; GetExprInfoPre then returns null and ContainsPointerDeref returns
            // false.
            ITraceObject7 to = moTrace.Object as ITraceObject7;
            if (to == null)
                return null;
            return to.GetTypeHelper() as ITraceTypeHelper2;
        }
        public static uint GetMaxVarSize(IMetaObject moTrace, ITraceRecord tr)
        {
            // Folds with Math.Max over the value 4 and each variable's size, so the result is
            // never below 4: sizes 2 and 8 give 8, and a record without variables gives 4.
            return Fun.Foldl1<uint>(
                    Fun.Join(Fun.Tuple<uint>(4),
                        Fun.Map<ITraceMgrVariable, uint>((ITraceMgrVariable v) => GetVarSize(moTrace, v), 0, tr.Variables)),
                    (uint uiA, uint uiB) => Math.Max(uiA, uiB));
        }
        public static uint GetVarSize(IMetaObject moTrace, ITraceMgrVariable v)
        {
            // A name that parses as a parameter location is sized from the parameter's bit size
            // rounded up to whole bytes, e.g. 12 bits give (12 + 7) / 8 = 2; any other name is
            // sized as an expression, and a missing parameter or expression gives 0.
            ParamLoc pl = ParamLoc.Parse(v.stVariableName);
            if (pl != null)
            {
                ParamInst p = PH.FindParameter(pl);
                return p == null ? 0 : ((uint)(p.Element.GetBitSize() + 7) / 8);
            }
            else
            {
                IIECExprInfo exprInfo = GetExprInfoPre(moTrace, v.stVariableName);
                if (exprInfo == null)
                    return 0;
                return GetTypeSize(exprInfo.Type);
            }
        }
        public static bool IsBool(TypeClass tc)
        {
            // All three boolean widths count as boolean.
            return tc == TypeClass.BOOL || tc == TypeClass.BYTE_BOOL || tc == TypeClass.DWORD_BOOL;
        }
        public static bool IsAssignableTo(ICompiledType2 ctSrc, ICompiledType2 ctDest)
        {
            // Both types must be non-null; the check runs only in debug builds.
            System.Diagnostics.Debug.Assert(ctSrc != null && ctDest != null);

            return ctSrc.IsCompatible(ctDest, null);
        }
        #endregion

    }//class Helper



}
