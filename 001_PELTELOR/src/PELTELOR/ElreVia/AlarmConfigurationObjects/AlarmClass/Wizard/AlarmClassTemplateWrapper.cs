namespace PELTELOR.ElreVia.AlarmConfigurationObjects.AlarmClass.Wizard
{
	/// <summary>
	/// The AlarmClassTemplateWrapper is a slim wrapper around an alarm class object that can be used to find the
	/// object again. The AlarmClassTemplateWrapper should be used to build a list of alarm class objects that can
	/// be used as templates instead of relying on a UI list that cannot be used for this purpose.
	/// </summary>
	public sealed class AlarmClassTemplateWrapper
	{
		#region attributes
		private IAlarmClassTemplateObject _object = null;
		private string _stQualifiedName = null;
		#endregion

		/// <summary>
		/// Pairs a template object with its path as computed by AlarmClassWizardController,
		/// relative to the primary project and application context.
		/// </summary>
		internal AlarmClassTemplateWrapper(IAlarmClassTemplateObject obj, string stQualifiedName)
		{
			_object = obj;
			_stQualifiedName = stQualifiedName;
		}

		#region properties
		internal IAlarmClassTemplateObject Object
		{
			get
			{
				return _object;
			}
		}

		internal string QualifiedName
		{
			get
			{
				return _stQualifiedName;
			}
		}
		#endregion
	}
}
