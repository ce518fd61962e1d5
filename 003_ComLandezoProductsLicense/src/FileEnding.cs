/*
 * Lists three file endings; by declaration order EHR is 0, EHU is 1 and EHC is 2.
 */
namespace Com.Landezo.License
{
    public enum FileEnding
    {
        EHR,
        EHU,
        EHC

    }
}
