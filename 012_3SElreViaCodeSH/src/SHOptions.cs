/*
 * Stores the byte-order flag that IRiscOptions requires; MotorolaByteOrder reads and writes it,
 * and it starts false.
 */
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CodeSH
{
	internal class SHOptions : IRiscOptions
	{
		#region IRiscOptions Members

		private bool m_bMotorola;
		public bool MotorolaByteOrder
		{
			get
			{
				return m_bMotorola;
			}
			set
			{
				m_bMotorola = value;
			}
		}

		#endregion
	}
}
