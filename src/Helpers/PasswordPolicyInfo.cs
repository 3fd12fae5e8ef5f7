/*
 * Outcomes of a password policy check; each value after Nothing is its own bit.
 */
namespace GoldLimiterShared.Helpers
{
    public enum PasswordPolicyInfo
    {
        Nothing = 0,
        Ok          = 1,
        PasswordShort = 2,      
        PasswordEmpty = 4
    }

}
