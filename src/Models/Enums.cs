/*
 * Site category identifiers, with custom and exception categories set apart at 100 and 101, plus
 * the ways a site name can be matched.
 */
namespace GoldLimiterShared.Models
{
    public enum CategoryType
    {
        All = 0,
        SocialNetworking = 1,
        AdultAndPornography = 2,
        Gambling = 3,
        Chat = 4,
        DrugsAndAlcohol = 5,
        Games = 6,
        Proxy= 7,
        Custom = 100,
        Exceptions = 101,
    }

    public enum SiteComparisonCheck
    {
        EndsWith = 0,
        Contains = 1,
        Equals = 2,
    }
}
