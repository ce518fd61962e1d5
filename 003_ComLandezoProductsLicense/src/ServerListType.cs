/*
 * Chooses whether a server list holds IP addresses or names; IpAddresses is 0 and so is the
 * default.
 */
namespace Com.Landezo.License
{
    public enum ServerListType
    {
        IpAddresses,
        Names
    }
}
