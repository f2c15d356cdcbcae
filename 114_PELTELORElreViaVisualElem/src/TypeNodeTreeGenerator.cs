using System;
using PELTELOR.ElreVia.Core.LanguageModel;	
using PELTELOR.ElreVia.Core.Components;		

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// The type node tree generator is an element which is used to generate type node trees.
	/// </summary>
	/// <remarks>The interface ITypeNodeTreeGenerator is implemented.
	/// Component factory, all components are accessible over the APEnvironment.
	/// </remarks>
	[TypeGuid("{6CD846E5-C780-4553-8A9C-760BA8A2787E}")]
	public class TypeNodeTreeGenerator : ITypeNodeTreeGenerator
	{
		#region ITypeNodeTreeGenerator Member

		/// <summary>
		/// Generates a type tree from an interface object (ISigature).
		/// </summary>
		/// <param name="sign">The interface which is used to generate the type node tree.</param>
		/// <returns>Returns the created type node tree.</returns>
		/// <exception cref="ArgumentNullException">If sign is <see langword="null"/>.</exception>
		public ITypeNodeTree Generate(ISignature sign)
		{
			// Wraps the signature in a new TypeNodeTree on each call; nothing is cached.
			if(sign == null)
				throw new ArgumentNullException("sign");

			return new TypeNodeTree(sign);
		}

		#endregion
	}
}
