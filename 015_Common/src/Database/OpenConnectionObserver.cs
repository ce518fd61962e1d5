/*
 * Callback contract, internal to its assembly, for being told when a connection opens and closes.
 */
namespace Jalvirio.Fdm.Common.BusinessEntities.Database
{
   interface IOpenConnectionObserver
   {
      void ConnectionOpened();

      void ConnectionClosed(bool errorOccurred);
   }
}
