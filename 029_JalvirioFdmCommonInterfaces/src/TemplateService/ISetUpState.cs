/*
 * Declares an empty interface that gives implementers no members to provide.
 */
namespace Jalvirio.Fdm.Common.Interfaces.TemplateService
{
	public interface ISetUpState
	{
	}
}
