namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Holds one input variable of an input action: its name after preprocessing, its required
	/// type, flags, optional online bindings and a free tag.
	/// </summary>
	internal sealed class InputVariable : PELTELOR.ElreVia.VisuGenerated.IInputVariable2
	{
		/// <summary>
		/// The required type of the variable.
		/// </summary>
		private PELTELOR.ElreVia.VisuGenerated.IInputVariableType _type = null;

		/// <summary>
		/// Flags declaring the type of variable.
		/// </summary>
		private PELTELOR.ElreVia.VisuGenerated.InputVariableFlags _flags;

		/// <summary>
		/// The name of the variable as it should be used in the script.
		/// </summary>
		private string _stName = null;

		/// <summary>
		/// Reference to connect the variable to an online source when visualization is in Online mode.
		/// </summary>
		private PELTELOR.ElreVia.Core.Online.IOnlineVarRef _onlVarRef = null;

		/// <summary>
		/// Reference to connect the variable to an online source when visualization is in Online mode.
		/// </summary>
		private PELTELOR.ElreVia.OnlineExpressionInterpreter.IOnlineExpression _onlExpression = null;

		/// <summary>
		/// Tag property for additional information.
		/// </summary>
		private object _tag = null;


		/// <summary>
		/// Initializes a new instance of the <see cref="InputVariable"/> class.
		/// </summary>
		/// <param name="stName">The name.</param>
		/// <param name="type">The type.</param>
		/// <param name="variablePreprocessor">The Variable Preprocessor.</param>
		internal InputVariable(string stName, PELTELOR.ElreVia.VisuGenerated.IInputVariableType type, PELTELOR.ElreVia.VisuGenerated.IVariablePreprocessor variablePreprocessor)
		{
			// The preprocessor may rewrite the expression, so Name returns the rewritten text, not
			// the argument. A null preprocessor keeps the name unchanged.
			if (variablePreprocessor != null) { stName = variablePreprocessor.PreprocessVariableExpression(stName); }
			_stName = stName;
			_type = type;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="InputVariable"/> class.
		/// </summary>
		/// <param name="stName">The name.</param>
		/// <param name="type">The type.</param>
		/// <param name="variablePreprocessor">The Variable Preprocessor.</param>
		/// <param name="tag">The tag.</param>
		internal InputVariable(string stName, PELTELOR.ElreVia.VisuGenerated.IInputVariableType type, PELTELOR.ElreVia.VisuGenerated.IVariablePreprocessor variablePreprocessor, object tag, PELTELOR.ElreVia.VisuGenerated.InputVariableFlags flags)
			: this(stName, type, variablePreprocessor)
		{
			// Flags are only set here; instances made with the shorter constructor keep the enum
			// default.
			_tag = tag;
			_flags = flags;
		}

		#region IInputVariable2 members

		/// <summary>
		/// Name of the input variable.
		/// </summary>
		public string Name
		{
			get { return _stName; }
		}

		/// <summary>
		/// The required type of the variable.
		/// </summary>
		public PELTELOR.ElreVia.VisuGenerated.IInputVariableType RequiredType
		{
			get { return _type; }
		}

		/// <summary>
		/// Reference to connect the variable to an online source when visualization is in Online mode.
		/// </summary>
		public PELTELOR.ElreVia.Core.Online.IOnlineVarRef OnlineVarRef
		{
			// Both online references start null and are set from outside; this class never fills
			// them itself.
			get { return _onlVarRef; }
			set { _onlVarRef = value; }
		}

		/// <summary>
		/// Reference to connect the variable to an online source when visualization is in Online mode.
		/// </summary>
		public PELTELOR.ElreVia.OnlineExpressionInterpreter.IOnlineExpression OnlineExpression
		{
			get { return _onlExpression; }
			set { _onlExpression = value; }
		}

		/// <summary>
		/// Tag property for additional information.
		/// </summary>
		/// <remarks>
		/// This property can be used by visual elements at their own convenience.
		/// </remarks>
		public object Tag
		{
			get { return _tag; }
			set { _tag = value; }
		}

		#endregion

		#region IInputVariable members

		/// <summary>
		/// Flags declaring the type of variable.
		/// </summary>
		public PELTELOR.ElreVia.VisuGenerated.InputVariableFlags Flags
		{
			get { return _flags; }
		}

		#endregion
	}
}
