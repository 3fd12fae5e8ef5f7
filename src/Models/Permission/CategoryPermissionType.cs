/*
 * Tag written first in a category permission's data; it selects which class CreateAndLoad builds.
 */
namespace GoldLimiterShared.Models.Permission
{
    public enum CategoryPermissionType
    {
        Regular = 0,
        WithSiteList = 1,
    }
}
