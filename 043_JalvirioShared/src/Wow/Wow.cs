namespace Jalvirio.Shared.Wow
{
    /// <summary>
    /// Bitness of the operating system and of the running process, as WowHelper.GetWoW returns it.
    /// </summary>
    public enum Wow
    {
        None,
        X86,
        X64,
        X64_OF_X86
    }
}
