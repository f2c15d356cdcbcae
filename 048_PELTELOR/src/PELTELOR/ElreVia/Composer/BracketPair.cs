/*
 * Holds a fixed pair of opening and closing token kinds with their keyword texts. The token marker
 * keeps a static list of these to drive nesting searches, indentation and keyword uppercasing.
 */
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Composer
{
	public class BracketPair
	{
		#region Members

		private EMTokenType m_StartId;
		private EMTokenType m_EndId;
		private string m_StartString;
		private string m_EndString;

		#endregion

		#region Construction

		/// <summary>
		/// Start and end ids may be equal, and nesting searches then skip the pair.
		/// </summary>
		public BracketPair(EMTokenType StartI, EMTokenType EndI, string Start, string End)
		{
			m_StartId = StartI;
			m_EndId = EndI;
			m_StartString = Start;
			m_EndString = End;
		}

		#endregion

		#region Properties

		public EMTokenType StartId
		{
			get { return m_StartId; }
		}

		public EMTokenType EndId
		{
			get { return m_EndId; }
		}

		public string StartString
		{
			get { return m_StartString; }
		}

		public string EndString
		{
			get { return m_EndString; }
		}

		#endregion
	}
}
