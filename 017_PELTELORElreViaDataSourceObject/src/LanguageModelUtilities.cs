/*
 * Helpers for the language model: classifying elementary type classes, resolving an expression's
 * type or a signature by searching precompile contexts in a fixed order, and formatting optional
 * log statement text. GetVariableAccessComCons builds that order: the application's context, then
 * its parent object's, then the context for Guid.Empty, then library contexts whose application
 * Guid is empty, the application or the parent. Both lookups return the first match found in that
 * order.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Collections;

namespace PELTELOR.ElreVia.DataSourceObject
{
	public abstract class LanguageModelUtilities
	{
		/// <summary>
		/// Returns true for the listed bit, integer, real, string, time and date classes; every
		/// other class falls to default and returns false.
		/// </summary>
		public static bool IsSimpleType(TypeClass tc)
		{
			switch (tc)
			{
				case TypeClass.Bool:
				case TypeClass.Bit:
				case TypeClass.Byte:
				case TypeClass.Word:
				case TypeClass.DWord:
				case TypeClass.LWord:
				case TypeClass.SInt:
				case TypeClass.Int:
				case TypeClass.DInt:
				case TypeClass.LInt:
				case TypeClass.USInt:
				case TypeClass.UInt:
				case TypeClass.UDInt:
				case TypeClass.ULInt:
				case TypeClass.Real:
				case TypeClass.LReal:
				case TypeClass.String:
				case TypeClass.WString:
				case TypeClass.Time:
				case TypeClass.Date:
				case TypeClass.DateAndTime:
				case TypeClass.TimeOfDay:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Returns the first non-null type from the first context that reports identifier info for
		/// the expression, or null if none does; each context is queried with an empty Guid as
		/// first argument.
		/// </summary>
		public static IType GetVariableType(Guid guidApp, string stExpression)
		{
			IPreCompileContext[] arrVarAccessComCons = GetVariableAccessComCons(guidApp);

			foreach (IPreCompileContext cur in arrVarAccessComCons)
			{
				if (cur == null)
					continue;

				IIdentifierInfo[] infos = cur.GetIdentifierInfo(Guid.Empty, stExpression);
				if (infos == null || infos.Length == 0)
					continue;
				foreach (IIdentifierInfo curInfo in infos)
				{
					if (curInfo.Type != null)
						return curInfo.Type;
				}

			}
			return null;
		}

		/// <summary>
		/// Asks each context in search order and returns the first non-null signature, so an
		/// application-level definition is found before a library one of the same name.
		/// </summary>
		public static ISignature FindSignatureInCorrectOrder(Guid guidApp, string stSign)
		{
			IPreCompileContext[] arrVarAccessComCons = GetVariableAccessComCons(guidApp);

			foreach (IPreCompileContext cur in arrVarAccessComCons)
			{
				if (cur == null)
					continue;

				ISignature info = cur.GetSignature(stSign);
				if (info != null)
					return info;
			}
			return null;
		}

		/// <summary>
		/// Builds conditional text in which the LogAdd call is emitted only inside a block guarded
		/// by defined(pou:LogAdd) AND defined(DO_RECIPELOG); the doubled braces are format escapes
		/// for literal braces. Example: stObj "Rcp", stMessage "done", iInfoId 5 gives
		/// LogAdd(LOG_STD_LOGGER, 'Rcp', LOG_INFO, 0, 5, 'done'); inside that block.
		/// </summary>
		public static string GetOptionalLogOutput(string stObj, string stMessage, int iInfoId)
		{
			return String.Format(
				"{{IF defined(pou:LogAdd) AND defined(DO_RECIPELOG)}}\r\nLogAdd(LOG_STD_LOGGER, '{0}', LOG_INFO, 0, {1}, '{2}');\r\n{{END_IF}}\r\n",
				stObj,
				iInfoId,
				stMessage);
		}

        /// <summary>
        /// Same output with info id 0.
        /// </summary>
        public static string GetOptionalLogOutput(string stObj, string stMessage)
        {
            return GetOptionalLogOutput(stObj, stMessage,0);
        }

		private static IPreCompileContext[] GetVariableAccessComCons(Guid guidApp)
		{
			ArrayList arrObjVarAccessComCons = new ArrayList();

			Guid gdProj= Guid.Empty;
			// With an empty application Guid, only the Guid.Empty context and libraries whose
			// application Guid is empty are collected.
			if (guidApp != Guid.Empty)
			{
				IPreCompileContext vacAppCompCons = APEnvironment.LanguageModelMgr.GetPrecompileContext(guidApp);
				
				if (vacAppCompCons != null)
					arrObjVarAccessComCons.Add(vacAppCompCons);
				// The application's parent object in the primary project supplies the second
				// context; gdProj stays empty when that parent Guid is empty.
				gdProj = APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, guidApp).ParentObjectGuid;
				if(gdProj!=Guid.Empty)
				{
					vacAppCompCons = APEnvironment.LanguageModelMgr.GetPrecompileContext(gdProj);
					if (vacAppCompCons != null)
						arrObjVarAccessComCons.Add(vacAppCompCons);

				}
			}
			// This entry is added even when null; both lookup methods skip null entries.
			arrObjVarAccessComCons.Add(APEnvironment.LanguageModelMgr.GetPrecompileContext(Guid.Empty));

			foreach (IPreCompileContext cur in APEnvironment.LanguageModelMgr.LibraryContexts)
			{
				if (cur.ApplicationGuid == Guid.Empty || cur.ApplicationGuid == guidApp || (gdProj != Guid.Empty && cur.ApplicationGuid == gdProj))
					arrObjVarAccessComCons.Add(cur);
			}

			IPreCompileContext[] arrVarAccessComCons = new IPreCompileContext[arrObjVarAccessComCons.Count];
			arrObjVarAccessComCons.CopyTo(arrVarAccessComCons);
			return arrVarAccessComCons;
		}
    }
}
