/*
 * Resolves a text expression into an ExpressionResume for one project's active application. The
 * constructor gets that application's precompile and compile contexts, a typifier and a global
 * scope once. Each GetExpression call then scans and parses the text. GetDataLocation typifies the
 * expression and finds its data. The result's type is then sized in the shared scope.
 */
namespace CodeBase.Expressions
{
	using System;

	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.LanguageModel;

	public class ExpressionResumeFactory : IExpressionResumeFactory
	{
		private Guid _applicationGuid;
		private string _applicationName;
		private IPreCompileContext _preCompileContext;
		private ICompileContext _compileContext;
		private IExpressionTypifier5 _typifier;
		private IScope _scope;

		/// <summary>
		/// Takes the scope and the contexts of the project's active application; expression texts
		/// may start with its name and a dot.
		/// </summary>
		public ExpressionResumeFactory(int projectHandle)
		{
			IProject project = SystemInstances.Engine.Projects.GetProjectByHandle(projectHandle);
			this._applicationGuid = project.ActiveApplication;
			// The stored name ends with a dot, so GetExpression drops a leading "App." ignoring
			// case; for application App, "app.Var" becomes "Var" and "Var" stays as it is.
			this._applicationName = SystemInstances.ObjectMgr.GetMetaObjectStub(projectHandle, this._applicationGuid).Name + ".";

			ILanguageModelManager21 lm = (ILanguageModelManager21)SystemInstances.LanguageModelMgr;
			this._preCompileContext = SystemInstances.LanguageModelMgr.GetPrecompileContext(this._applicationGuid);
			this._compileContext = SystemInstances.LanguageModelMgr.GetCompileContext(this._applicationGuid);
			this._typifier = (IExpressionTypifier5)lm.CreateTypifier(this._applicationGuid, -1, false, false);
			this._scope = this._compileContext.CreateGlobalIScope();
		}

		public ExpressionResume GetExpression(string expressionText)
		{
			// Remove application name if form found.
			var text = expressionText.StartsWith(this._applicationName, StringComparison.OrdinalIgnoreCase)
				? expressionText.Substring(this._applicationName.Length)
				: expressionText;

			ILanguageModelManager3 lm = (ILanguageModelManager3)SystemInstances.LanguageModelMgr;
			IScanner scanner = ((ILanguageModelManager)lm).CreateScanner(text, true, false, false, false);
			IParser parser = ((ILanguageModelManager)lm).CreateParser(scanner);
			IExpression expression = ((IParser2)parser).ParseExpression();

			IDataLocation dataLocation = this.GetDataLocation(expression);

			// GetDataLocation runs the typifier first, so Type is read only after that call; an
			// expression with no type gives null, not a resume.
			if (expression.Type == null)
			{
				return null;
			}

			int size = expression.Type.Size(this._scope);

			// The resume keeps the caller's text, application prefix included, not the stripped
			// text that was parsed.
			return new ExpressionResume(expressionText, dataLocation, expression.Type, size);
		}

		private IDataLocation GetDataLocation(IExpression expression)
		{
			IAddressExpression addressExpression = expression as IAddressExpression;
			this._typifier.TypifyExpression(expression);

			// Direct addresses are found through the compile context; the extern-bit flag it sets
			// is not used.
			if (addressExpression != null)
			{
				bool isExternBit = false;
				return this._compileContext.LocateAddress(ref isExternBit, addressExpression.DirectAddress);
			}

			return expression.DataLocation(_scope);
		}
	}
}
