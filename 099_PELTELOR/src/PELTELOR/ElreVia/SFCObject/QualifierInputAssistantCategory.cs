using System;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.SFCObject
{
	/// <summary>
	/// Provides all build-in qualifiers of a SFC action association.
	/// </summary>
	[TypeGuid("{34EC8F59-E7F5-49ca-9CB3-12A62137035F}")]
	public class QualifierInputAssistantCategory : 
		IInputAssistantCategory2
	{
		private string _stName;

		/// <summary>
		/// Constructor
		/// </summary>
		public QualifierInputAssistantCategory()
		{
			_stName = Strings.GetString("InputAssistantCategory.Qualifiers.Name");
		}

		#region IInputAssistantCategory2 Member

		/// <summary>
		/// The name of the category.
		/// </summary>
		public string Name
		{
			get
			{
				return _stName;
			}
			set
			{
				_stName = value;
			}
		}

		/// <summary>
		/// No flag is set.
		/// </summary>
		public bool GetFlag(CategoryFlags cfFlag) { return false; }
		/// <summary>
		/// Not supported.
		/// </summary>
		public void SetFlag(CategoryFlags cfFlag, bool bSetTrue) {}
		/// <summary>
		/// The category is empty if no items exist.
		/// </summary>
		public bool IsEmpty(int nProjectHandle, Guid objectGuid)
		{
			// Builds the full item list just to test for emptiness, so it has the same cost as
			// GetItems.
			IInputAssistantItem[] items = GetItems(false, nProjectHandle, objectGuid);
			if (items == null || items.Length == 0)
				return true;
			return false;
		}
		/// <summary>
		/// Not supported.
		/// </summary>
		public bool EnableWithArguments { get { return false; } }
		/// <summary>
		/// Not supported.
		/// </summary>
		public bool Sorted { get { return false; } }

		/// <summary>
		/// True is the category has a structured view.
		/// </summary>
		public bool EnableStructuredView
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Returns all items of the category.
		/// </summary>
		/// <param name="bStructuredView">true if items of the structure are returned.</param>
		/// <param name="nProjectHandle">Handle of the project.</param>
		/// <param name="objectGuid">Guid of the object.</param>
		/// <returns>All items of the category.</returns>
		public PELTELOR.ElreVia.InputAssistant.IInputAssistantItem[] GetItems(
			bool bStructuredView, int nProjectHandle, Guid objectGuid)
		{
			LList<IInputAssistantItem> iaItems = new LList<IInputAssistantItem>();

			//
			// Get a precompile context with its scopes/signatures.
			//
			IPreCompileContext ctx = null;

            // An object without a signature leaves ctx null, and then there is no scope.
            APEnvironment.LanguageModelMgr.FindSignature(objectGuid, out ctx);
           
            IPrecompileScope2 scope = ctx == null ? null : ctx.CreatePrecompileScope(objectGuid) as IPrecompileScope2;
						
			//
			// Create a syntax tree for the expression
			// for the parameters of a call method.
			//
			string stLib = "SFCActionControl";

			// With simple library handling, or without a usable scope, the unqualified name is
			// kept and no namespace prefix is added.
			if(scope!=null && !Common.UseSimpleLibraryHandling)
            {
                SFCProperty property = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid).GetProperty(SFCProperty.Guid) as SFCProperty;
                if (property != null)
                {
                    if (!String.IsNullOrEmpty(property.LibNamespace))
                    {
                        // For example, a namespace "Lib" gives "Lib.SFCActionControl".
                        stLib = property.LibNamespace + ".SFCActionControl";
                    }
                }
            }

			IExpression exprParameters = null;
			IScanner exprScanner
				= APEnvironment.LanguageModelMgr.CreateScanner(
				stLib,
                false, false, false, false);

			IParser exprParser = 
                APEnvironment.LanguageModelMgr.CreateParser(exprScanner);			
			Debug.Assert(exprParser != null);
			
			exprParameters = (exprParser as IParser2).ParseExpression();
						
			if (exprParameters != null && scope != null)
			{
				//
				// Find according signature
				//
				ISignature sigDemoFB
                    = scope.FindSignatureGlobal(exprParameters);

				if (sigDemoFB != null)
				{
					foreach (IVariable var in sigDemoFB.AllInputs)
					{
                        // Each visible BOOL input of the function block is offered as a qualifier.
                        if (var.Type.Class == TypeClass.Bool
                            && !VisibilityUtil.IsHiddenVariable(sigDemoFB, var, GUIHidingFlags.HiddenForIA))
						{
							
							String stText = var.OrgName;
							// The inputs S0 and R0 are shown as S and R, compared without regard
							// to case.
							if (stText.Equals("S0", StringComparison.CurrentCultureIgnoreCase))
								stText = "S";
							else if (stText.Equals("R0", StringComparison.CurrentCultureIgnoreCase))
								stText = "R";
							iaItems.Add(
								new SimpleInputAssistantItem(stText, null));
						}
					}
				}
			}
			IInputAssistantItem[] retValue = null;
			if (iaItems.Count > 0)
				retValue = iaItems.ToArray();
			// Null when no qualifier was found, which IsEmpty treats as an empty category.
			return retValue;
		}
		#endregion
	}
}
