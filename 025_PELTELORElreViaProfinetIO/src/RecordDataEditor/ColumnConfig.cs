using System;

namespace PELTELOR.ElreVia.ProfinetIO.RecordDataEditor
{
	public static class ColumnConfig
	{
		public enum Key
		{
			NAME,
			VALUE,
			DATATYPE,
			BYTEOFFSET,
			BITOFFSET,
			BITLENGTH,
			DEFAULT,
			ALLOWEDVALUE,
			DESCRIPTION
		}

		/// <summary>
		/// Maps each Key to its visible column position. Disabled keys hold int.MaxValue, so they
		/// never equal a real column index.
		/// </summary>
		static int[] column;

		static bool[] enableStates;

		/// <summary>
		/// Name column index.
		/// </summary>
		public static int NAME
		{
			get
			{
				return column[(int)Key.NAME];
			}
		}

		/// <summary>
		/// Value column index.
		/// </summary>
		public static int VALUE
		{
			get
			{
				return column[(int)Key.VALUE];
			}
		}

		/// <summary>
		/// Data type column index.
		/// </summary>
		public static int DATATYPE
		{
			get
			{
				return column[(int)Key.DATATYPE];
			}
		}

		/// <summary>
		/// Byte offset column index.
		/// </summary>
		public static int BYTEOFFSET
		{
			get
			{
				return column[(int)Key.BYTEOFFSET];
			}
		}

		/// <summary>
		/// Bit offset column index.
		/// </summary>
		public static int BITOFFSET
		{
			get
			{
				return column[(int)Key.BITOFFSET];
			}
		}

		/// <summary>
		/// Bit length column index.
		/// </summary>
		public static int BITLENGTH
		{
			get
			{
				return column[(int)Key.BITLENGTH];
			}
		}

		/// <summary>
		/// Default column index.
		/// </summary>
		public static int DEFAULT
		{
			get
			{
				return column[(int)Key.DEFAULT];
			}
		}

		/// <summary>
		/// Allowed values column index.
		/// </summary>
		public static int ALLOWEDVALUE
		{
			get
			{
				return column[(int)Key.ALLOWEDVALUE];
			}
		}
		
		/// <summary>
		/// Description column index.
		/// </summary>
		public static int DESCRIPTION
		{
			get
			{
				return column[(int)Key.DESCRIPTION];
			}
		}

		/// <summary>
		/// NAME, VALUE and ALLOWEDVALUE start enabled and get positions 0, 1 and 2.
		/// </summary>
		static ColumnConfig()
		{
			column = new int[Enum.GetValues(typeof(Key)).Length];

			enableStates = new bool[Enum.GetValues(typeof(Key)).Length];
			SetEnabledState(Key.NAME, true);
			SetEnabledState(Key.VALUE, true);
			SetEnabledState(Key.ALLOWEDVALUE, true);
		}

        private static void setColumnValues()
        {
            int nIndex = 0;
            for (int i = 0; i < Enum.GetValues(typeof(Key)).Length; i++)
            {
               // Enabled keys are numbered in enum order, skipping disabled ones. For example,
               // with NAME, VALUE and DEFAULT enabled, DEFAULT gets position 2.
               column[i] = enableStates[i] == false ? int.MaxValue : nIndex++;
            }            
        }

		public static void SetEnabledState(Key columnName, bool state)
		{
			// An unchanged state returns early, so positions are not recomputed.
			if (enableStates[(int)columnName] == state)
				return;
			enableStates[(int)columnName] = state;
            setColumnValues();
		}

		public static bool GetEnabledState(Key columnName)
		{
			return enableStates[(int)columnName];
		}
	}
}
