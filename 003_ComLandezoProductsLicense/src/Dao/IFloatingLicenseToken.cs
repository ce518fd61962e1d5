/*
 * Declares a token whose only member is the read-only license it carries.
 */
namespace Com.Landezo.License.Dao
{
    public interface IFloatingLicenseToken
    {
        ILicense License
        {
            get;
        }
    }
}
