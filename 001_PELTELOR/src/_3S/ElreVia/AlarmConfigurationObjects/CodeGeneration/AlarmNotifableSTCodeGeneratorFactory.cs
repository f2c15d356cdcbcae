namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
    sealed class AlarmNotifableSTCodeGeneratorFactory
    {
        #region fields

        //Singleton factory object
        private static AlarmNotifableSTCodeGeneratorFactory _instance = null;

        #endregion

        #region properties

        /// <summary>
        /// Singleton: returns singleton instance of AlarmNotifableSTCodeGeneratorFactory
        /// </summary>
        internal static AlarmNotifableSTCodeGeneratorFactory Instance
        {
            get
            {
                // The single instance is created on first access and reused for every later call.
                if (_instance == null)
                {
                    _instance = new AlarmNotifableSTCodeGeneratorFactory();
                }

                return _instance;
            }
        }


        #endregion


        #region constructor

        /// <summary>
        /// Constructor is private because of Singleton-Pattern
        /// </summary>
        private AlarmNotifableSTCodeGeneratorFactory() { }
        
        #endregion

        #region methods

        /// <summary>
        /// returns the appropriate Code-Generator
        /// </summary>
		internal IAlarmNotifableSTCodeGenerator GetAlarmNotifableSTCodeGenerator(IAlarmNotificationAction alarmNotificationAction,
			int iRowIndex, string stMessageGuidPragma, string stUniqueID, string stAlarmClassName)
        {
            IAlarmNotifiable alarmNotifiable = alarmNotificationAction.Executable;
			IAlarmNotifableSTCodeGenerator alarmNotifableSTCodeGenerator = null;
            // The type tests run in the order variable, call, execute, and the first one that
            // matches decides the generator; the as casts cannot yield null after a successful is
            // test.
            if (alarmNotifiable is VariableNotifiable)
            {
				alarmNotifableSTCodeGenerator = new NotificationActions.VariableNotifableSTCodeGenerator(
					alarmNotifiable as VariableNotifiable, alarmNotificationAction, iRowIndex, stMessageGuidPragma, stUniqueID, stAlarmClassName);
            }
            else if (alarmNotifiable is CallNotifiable)
            {
				alarmNotifableSTCodeGenerator = new NotificationActions.CallNotifableSTCodeGenerator(
					alarmNotifiable as CallNotifiable, alarmNotificationAction, iRowIndex, stMessageGuidPragma, stUniqueID, stAlarmClassName);
            }
            else if (alarmNotifiable is ExecuteNotifiable)
            {
                alarmNotifableSTCodeGenerator = new NotificationActions.ExecuteNotifableSTCodeGenerator(
					alarmNotifiable as ExecuteNotifiable, alarmNotificationAction, iRowIndex, stMessageGuidPragma, stUniqueID, stAlarmClassName);
            }
            return alarmNotifableSTCodeGenerator;
        }


        #endregion

    }

}
