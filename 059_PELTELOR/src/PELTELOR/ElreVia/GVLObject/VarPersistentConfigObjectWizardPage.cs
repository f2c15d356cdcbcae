namespace PELTELOR.ElreVia.GVLObject
{
	/// <summary>
	/// Wizard page of the persistent variables configuration: its name, checked like that of a
	/// variable list.
	/// </summary>
	public class VarPersistentConfigObjectWizardPage : GVLWizardPage
	{
	}
}
