/*
 * Declares the listener contracts of the alarm class wizard: the model side receives wrapped
 * template instances, and the view side reports initialization and template changes.
 */
using System.Collections.Generic;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.AlarmClass.Wizard
{
    interface IAlarmClassWizardModelListener
    {
        void SetAlarmClassTemplateInstances(ICollection<AlarmClassTemplateWrapper> templates);
    }

    interface IAlarmClassWizardViewListener
    {
		void Initialize();
		void TemplateChanged(IAlarmClassTemplateObject alarmClassTemplateObject);
		IAlarmClassTemplateObject AlarmClassTemplate { get; }
    }
}
