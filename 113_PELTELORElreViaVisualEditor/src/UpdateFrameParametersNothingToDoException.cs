using System;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// The UpdateFrameParametersModel/VisuToUpdateNode/FrameNode uses this exception, if a model can not determine
	/// any differences. This way the model tries to shorten the tree, but must do this in the constructur.
	/// </summary>
	public class UpdateFrameParametersNothingToDoException : Exception
	{
		/// <summary>
		/// Used as a signal from constructors only and carries no message.
		/// </summary>
		public UpdateFrameParametersNothingToDoException () {}
	}
}
