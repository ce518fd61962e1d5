/*
 * Generic contract for objects that take a Transfer from an input of type T.
 */
namespace Jalvirio.Fdm.Common.Interfaces.TemplateService
{
	public interface ITransferable<T>
	{
		void Transfer(T input);
	}
}
