/*
 * Lists four file types; by declaration order they run from ACTIVATE at 0 to RETURN at 3.
 */
namespace Com.Landezo.License
{
    public enum FileType
    {
        ACTIVATE,
        UPDATE,
        CONFIRM,
        RETURN
    }
}
