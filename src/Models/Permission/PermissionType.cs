/*
 * Kinds of lock a permission can carry, numbered from 1.
 */
namespace GoldLimiterShared.Models.Permission
{
    public enum PermissionType
    {
        NormalLock = 1,
        TimeLock = 2,
        TotalLock = 3,
        DurationLock = 4,
    }
}
