/*
 * Wraps the parameter declaration list given to the constructor and returns that same list, not a
 * copy.
 */
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Composer
{
	public class GenDevParametersObj : IGenDevParametersObj
	{
		IList<IGenDevParameterDecl> m_ParameterDecls;
		public GenDevParametersObj(IList<IGenDevParameterDecl> parDecls)
		{
			m_ParameterDecls = parDecls;
		}
		#region IGenDevParametersObj Members

		public IList<IGenDevParameterDecl> ParameterDecls
		{
			get { return m_ParameterDecls; }
		}

		#endregion
	}
}
