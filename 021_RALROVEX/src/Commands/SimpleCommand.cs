namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Commands
{
    public abstract class SimpleCommand : CommandBase
    {
        /// <summary>
        /// Executes the command. If not overwritten, does absolutely nothing.
        /// </summary>
        public virtual void Execute()
        {
        }
    }
}
