/*
 * Wizard engine that also exposes extended information about the current page.
 */
namespace Jalvirio.Fdm.Common.Interfaces.Wizard
{
	public interface IExtendedWizardEngine : IWizardEngine
	{
		IWizardPageExtendedInfo CurrentPageExtendedInfo { get; }
	}
}
