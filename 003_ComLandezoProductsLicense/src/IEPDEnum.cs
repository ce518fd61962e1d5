/*
 * Defines a contract for values that expose both a read-only default text and a read-only
 * translation.
 */
namespace Com.Landezo.License
{
    public interface IEPDEnum
    {
        string DefaultText
        {
            get;
        }

        string Translation
        {
            get;
        }
    }
}
