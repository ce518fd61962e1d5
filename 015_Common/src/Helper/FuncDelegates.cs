/*
 * Declares generic delegates for zero- and one-argument functions; unlike System.Func, their type
 * parameters have no variance.
 */
namespace Jalvirio.Fdm.Common.BusinessEntities.Helper
{
   public delegate T Func<T>();
   public delegate TResult Func<T, TResult>(T arg);
}
