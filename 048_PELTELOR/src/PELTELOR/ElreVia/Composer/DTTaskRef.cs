/*
 * Parses a task reference of the form kind keyword, a dot, then either a standard priority name or
 * a custom identifier, and yields a TaskRefStandard or TaskRefCustom object. The two lookup tables
 * are filled in the constructor and handed to the PH helpers by Parse, and one shared instance is
 * exposed through Instance.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
	/// <summary>
	/// Type definition for a reference to a task: either a standard task (high, medium, low) or a custom task.
	/// </summary>
    internal class DTTaskRef: IDefType
    {
        /// <summary>
        /// Parse depends on these codes: 0 selects the standard branch, 1 the custom branch.
        /// </summary>
        private IDictionary<string, long> m_taskValues;
        private IDictionary<string, long> m_standardTasks;

		/// <summary>
		/// Returns the singleton instance of DTTaskRef type definitions.
		/// </summary>
        public static DTTaskRef Instance
        {
            get
            {
                return s_inst;
            }
        }

        public DTTaskRef()
        {
            m_taskValues = TypeH.CreateDict(Fun.Pair("STANDARD_TASK", 0L), Fun.Pair("CUSTOM_TASK", 1L));
            // Parse casts these numbers straight to EStandardTask, so they must equal that enum's
            // values.
            m_standardTasks = TypeH.CreateDict(Fun.Pair ("LOW", 2L), Fun.Pair ("MEDIUM", 1L), Fun.Pair ("HIGH", 0L));
        }

        public string DisplayName
        {
            get
            {
                return Strings.MSpec_Type_TaskRef;
            }
        }

        public bool Parse(IParserArgs args, out object val)
        {
            long nTaskKind;
            if (! PH.ParseEnum(args, m_taskValues, out nTaskKind) || ! PH.ParseOP(args, "."))
            {
                val = null;
                return false;
            }

            long nStandardTask;
            // Both branches demand end of input after the name, so trailing text fails the parse;
            // a kind that does not match its following name falls through to the final false.
            if (nTaskKind == 0 && PH.ParseEnum(args, m_standardTasks, out nStandardTask) && PH.ParseEOI(args))
            {
                val = new TaskRefStandard((EStandardTask)((int)nStandardTask));
                return true;
            }

            string stCustom;
            if (nTaskKind == 1 && PH.ParseID(args, Strings.MSpec_Type_Id, out stCustom) && PH.ParseEOI(args))
            {
                val = new TaskRefCustom(stCustom);
                return true;
            }
            
            val = null;
            return false;
        }

        /// <summary>
        /// Built by the static initializer before Instance is first read.
        /// </summary>
        private static DTTaskRef s_inst = new DTTaskRef();
    }
}
