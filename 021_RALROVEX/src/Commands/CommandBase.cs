namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Commands
{
    public abstract class CommandBase
    {
        /// <summary>
        /// The key of the command. Does not have to be unique, but has to be unique in the context it is used.
        /// </summary>
        public string Key { get; set; }
    }
}
