/*
 * Names two web service confirmation kinds; ACTIVATION is 0 and so is the default value.
 */
namespace Com.Landezo.License
{
    public enum WebserviceConfirmationType
    {
        ACTIVATION,
        RETURN
    }
}
