/*
 * Checks the per-user and total-lock permission models: lookups by category, deep cloning,
 * removing locks, and saving to and loading from streams. Time locks use a per-day grid whose rows
 * start at Monday and are checked against moments counted from a fixed Monday midnight. The binary
 * layout is exercised too, through a header whose current-user offset is rewritten in place and
 * through loading that refuses unknown permission types.
 */
using System;
using System.IO;
using GoldLimiterShared.Controllers;
using GoldLimiterShared.Models;
using GoldLimiterShared.Models.Permission;
using Xunit;

namespace GoldLimiterShared.Tests
{
    public class PermissionTests
    {
        /// <summary>
        /// A Monday, midnight
        /// </summary>
        static readonly DateTime Monday = new DateTime(2025, 6, 9);

        [Fact]
        public void UserPermissionsLockCloneRemoveAndRoundTrip()
        {
            var user = new UserPermission() { Username = "kid", Password = "pw", Description = "Kid's account" };
            // A new user holds nine category permissions. Exceptions carries a site list, and All
            // has no entry of its own, so its lookup returns null.
            Assert.Equal(9, user.CategoryPermissions.Count);
            Assert.IsType<CategoryPermissionWithSiteList>(user.FindCategoryPermission(CategoryType.Exceptions));
            Assert.Null(user.FindCategoryPermission(CategoryType.All));
            var games = user.FindCategoryPermission(CategoryType.Games);
            games.NormalLockPermissions.Locked = true;
            games.DurationPermissions.DailyAllowedUsage = 3600;
            // Monday 10:30 - 11:00, and Sunday 0:00 - 0:30
            games.TimeLockPermissions.TimeSettings[0][21] = 1;
            games.TimeLockPermissions.TimeSettings[6][0] = 1;
            ((CategoryPermissionWithSiteList)user.FindCategoryPermission(CategoryType.Custom)).SiteList.Add("school.example");
            var timeLock = games.TimeLockPermissions;
            // Slots are 30 minutes long, so slot 21 starts at 21 × 30 = 630 minutes, 10:30. That
            // leaves 10:29 free, 10:30 and 10:59 blocked, and 11:00 free again; row 6 is Sunday,
            // six days after this Monday.
            Assert.False(timeLock.IsBlocked(Monday.AddHours(10).AddMinutes(29)));
            Assert.True(timeLock.IsBlocked(Monday.AddHours(10).AddMinutes(30)));
            Assert.True(timeLock.IsBlocked(Monday.AddHours(10).AddMinutes(59)));
            Assert.False(timeLock.IsBlocked(Monday.AddHours(11)));
            Assert.True(timeLock.IsBlocked(Monday.AddDays(6).AddMinutes(10)));

            // Clone copies deeply: clearing the clone's time slot, lock flag and custom site list
            // leaves the original's unchanged.
            var clone = user.Clone();
            var clonedGames = clone.FindCategoryPermission(CategoryType.Games);
            clonedGames.TimeLockPermissions.TimeSettings[0][21] = 0;
            clonedGames.NormalLockPermissions.Locked = false;
            ((CategoryPermissionWithSiteList)clone.FindCategoryPermission(CategoryType.Custom)).SiteList.Clear();
            Assert.True(timeLock.IsBlocked(Monday.AddHours(10).AddMinutes(30)));
            Assert.True(games.NormalLockPermissions.Locked);
            Assert.Single(((CategoryPermissionWithSiteList)user.FindCategoryPermission(CategoryType.Custom)).SiteList);

            // After saving, the stream is rewound so Load reads from the start. Name, description,
            // lock flag, daily allowance, time grid and site list all come back.
            var stream = new MemoryStream();
            user.Save(stream);
            stream.Position = 0;
            var loaded = new UserPermission();
            loaded.Load(stream);
            Assert.Equal("kid", loaded.Username);
            Assert.Equal("Kid's account", loaded.Description);
            var loadedGames = loaded.FindCategoryPermission(CategoryType.Games);
            Assert.True(loadedGames.NormalLockPermissions.Locked);
            Assert.Equal(3600, loadedGames.DurationPermissions.DailyAllowedUsage);
            Assert.True(loadedGames.TimeLockPermissions.IsBlocked(Monday.AddHours(10).AddMinutes(45)));
            Assert.Equal("school.example", Assert.Single(((CategoryPermissionWithSiteList)loaded.FindCategoryPermission(CategoryType.Custom)).SiteList));

            // Removing one category's locks clears its lock flag, its daily allowance and its time
            // grid. With no argument every category is cleared, as the original's Sunday slot
            // shows.
            loaded.RemoveLocks(CategoryType.Games);
            Assert.False(loadedGames.NormalLockPermissions.Locked);
            Assert.Equal(0, loadedGames.DurationPermissions.DailyAllowedUsage);
            Assert.False(loadedGames.TimeLockPermissions.IsBlocked(Monday.AddHours(10).AddMinutes(45)));
            user.RemoveLocks();
            Assert.False(timeLock.IsBlocked(Monday.AddDays(6).AddMinutes(10)));
        }

        [Fact]
        public void UnknownStoredTypesAreRefused()
        {
            // The factory reads an int type tag first, and a TotalLock tag is refused with
            // ArgumentException instead of being loaded.
            Assert.Throws<ArgumentException>(() => Permission.CreateAndLoad(new MemoryStream(BitConverter.GetBytes((int)PermissionType.TotalLock))));
            var stream = new MemoryStream();
            new UserPermission() { Username = "kid" }.Save(stream);
            // The first category permission's type follows the 310 bytes of text, three flags and the count
            stream.Position = 320;
            // Overwriting that type with 7 makes the user's Load throw ArgumentException as well.
            stream.Write(BitConverter.GetBytes(7), 0, 4);
            stream.Position = 0;
            Assert.Throws<ArgumentException>(() => new UserPermission().Load(stream));
        }

        [Fact]
        public void PermissionHeaderRewritesTheCurrentUserOffsetInPlace()
        {
            var header = new PermissionHeader()
            {
                Timestamp = 5, Version = 2, OfflineModeTime = 60, UsersCount = 2, AdminPassword = "hash",
                SecretQuestion = SecretQuestion.FavoriteBook, SecretAnswer = "Dune", DefaultUser = "kid", CurrentUser = "teen", CurrentUserOffset = 100
            };
            var stream = new MemoryStream();
            // On an empty stream the offset rewrite writes nothing, so the length stays at 0.
            header.SaveCurrentUserOffset(stream);
            Assert.Equal(0, stream.Length);
            header.Save(stream);
            new UserPermission() { Username = "kid" }.Save(stream);
            // After a header and a user are written, rewriting the offset must put the position
            // back at the end so writing can carry on there.
            long end = stream.Position;
            header.CurrentUserOffset = 400;
            header.SaveCurrentUserOffset(stream);
            Assert.Equal(end, stream.Position);

            stream.Position = 0;
            var loaded = new PermissionHeader();
            // Reading from the start shows the offset 400 in place of 100, with the other header
            // fields intact and the user record still readable right after the header.
            loaded.Load(stream);
            Assert.Equal(400, loaded.CurrentUserOffset);
            Assert.Equal(60, loaded.OfflineModeTime);
            Assert.Equal("hash", loaded.AdminPassword);
            Assert.Equal(SecretQuestion.FavoriteBook, loaded.SecretQuestion);
            Assert.Equal("Dune", loaded.SecretAnswer);
            Assert.Equal("kid", loaded.DefaultUser);
            Assert.Equal("teen", loaded.CurrentUser);
            var user = new UserPermission();
            user.Load(stream);
            Assert.Equal("kid", user.Username);
        }

        [Fact]
        public void TotalLocksAreFoundClonedRemovedAndRoundTripped()
        {
            // There are nine total locks, one per category, and no entry for All.
            var locks = new TotalLockPermissions();
            Assert.Equal(9, locks.TotalLocks.Count);
            Assert.Null(locks.FindTotalLock(CategoryType.All));
            var games = locks.FindTotalLock(CategoryType.Games);
            games.TotalLockDuration = 3600;
            games.TotalLockInitialTime = 1000;
            games.TotalLockTimeLeft = 1800;
            locks.FindTotalLock(CategoryType.Chat).TotalLockDuration = 60;

            // Changing a clone's time left doesn't reach the original, so each lock is copied.
            locks.Clone().FindTotalLock(CategoryType.Games).TotalLockTimeLeft = 0;
            Assert.Equal(1800, games.TotalLockTimeLeft);

            var stream = new MemoryStream();
            locks.Save(stream);
            stream.Position = 0;
            var loaded = new TotalLockPermissions();
            loaded.Load(stream);
            // Loading restores all nine entries along with each lock's duration, start time and
            // time left.
            Assert.Equal(9, loaded.CategoriesCount);
            var loadedGames = loaded.FindTotalLock(CategoryType.Games);
            Assert.Equal(3600, loadedGames.TotalLockDuration);
            Assert.Equal(1000, loadedGames.TotalLockInitialTime);
            Assert.Equal(1800, loadedGames.TotalLockTimeLeft);

            // Removing one category's lock zeroes its time left and leaves other categories alone,
            // such as Chat's 60-second duration. With no argument all of them are cleared.
            loaded.RemoveLocks(CategoryType.Games);
            Assert.Equal(0, loadedGames.TotalLockTimeLeft);
            Assert.Equal(60, loaded.FindTotalLock(CategoryType.Chat).TotalLockDuration);
            loaded.RemoveLocks();
            Assert.Equal(0, loaded.FindTotalLock(CategoryType.Chat).TotalLockDuration);
        }
    }
}
