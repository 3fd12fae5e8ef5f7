/*
 * Round-trips the site database held by SiteDatabaseController.Instance: categories with banned
 * words and site data, plus single-keyword exception lists. It also checks the
 * DatabaseCategoryData copy constructor, where true copies the site entries and false shares the
 * same lists. Finally it shows that loading from a missing path leaves the loaded categories in
 * place.
 */
using System;
using System.IO;
using System.Linq;
using GoldLimiterShared.Controllers;
using GoldLimiterShared.Helpers;
using GoldLimiterShared.Models;
using Xunit;

namespace GoldLimiterShared.Tests
{
    public class SiteDatabaseTests
    {
        [Fact]
        public void SiteDatabaseIsSavedAndLoadedBack()
        {
            var database = SiteDatabaseController.Instance;
            var gambling = new DatabaseCategoryData() { CategoryId = (int)CategoryType.Gambling, CategoryName = "Gambling" };
            gambling.BannedWords.Add(new BannedWord("poker"));
            var site = new DatabaseSiteData("casino.example") { SiteComparisonCheck = SiteComparisonCheck.Contains };
            site.IPAddresses.Add("192.0.2.10");
            gambling.SiteData.Add(site);
            var games = new DatabaseCategoryData(gambling, true) { CategoryId = (int)CategoryType.Games, CategoryName = "Games" };
            games.SiteData[0].IPAddresses.Add("192.0.2.11");
            // Passing false shares the very same lists. Passing true, above, gave Games its own
            // copy of the site, so the IP added there doesn't show up in Gambling, while the
            // banned word carries over.
            var shallow = new DatabaseCategoryData(gambling, false);
            Assert.Same(gambling.SiteData, shallow.SiteData);
            Assert.Same(gambling.BannedWords, shallow.BannedWords);
            // The shared instance is emptied first so only these two categories and one exception
            // list are saved.
            database.Categories.Clear();
            database.Categories.Add(gambling);
            database.Categories.Add(games);
            var exceptions = new SingleKeywordExceptionList("poker");
            exceptions.KeywordExceptions.Add(new KeywordException("video poker"));
            database.KeywordExceptions.SingleKeywordExceptions.Clear();
            database.KeywordExceptions.SingleKeywordExceptions.Add("poker", exceptions);
            // The time stamp of the save, read back by LoadTimeStamp in ticks, must fall between
            // this moment and the check.
            long before = DateTime.Now.Ticks;
            database.SaveDatabase();

            // Clearing memory before LoadDatabase proves that order, IDs, banned words, comparison
            // mode, IP lists and exceptions all come from the file.
            database.Categories.Clear();
            database.KeywordExceptions.SingleKeywordExceptions.Clear();
            database.LoadDatabase();
            Assert.Equal(new[] { "Gambling", "Games" }, database.Categories.Select(c => c.CategoryName));
            Assert.Equal((int)CategoryType.Games, database.Categories[1].CategoryId);
            Assert.Equal("poker", Assert.Single(database.Categories[1].BannedWords).Word);
            var loadedSite = Assert.Single(database.Categories[1].SiteData);
            Assert.Equal("casino.example", loadedSite.Url);
            Assert.Equal(SiteComparisonCheck.Contains, loadedSite.SiteComparisonCheck);
            Assert.Equal(new[] { "192.0.2.10", "192.0.2.11" }, loadedSite.IPAddresses);
            Assert.Equal(new[] { "192.0.2.10" }, database.Categories[0].SiteData[0].IPAddresses);
            Assert.Equal("video poker", Assert.Single(database.KeywordExceptions.SingleKeywordExceptions["poker"].KeywordExceptions).Value);
            Assert.InRange(database.LoadTimeStamp(), before, DateTime.Now.Ticks);
            // Neither the load nor the timestamp keeps the file open
            File.Open(FileHelper.SitesDatabaseLocation, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();

            // Loading from a path that doesn't exist keeps the two loaded categories in memory
            // rather than clearing them.
            database.LoadDatabase(FileHelper.SitesDatabaseLocation + ".missing");
            Assert.Equal(2, database.Categories.Count);
        }
    }
}
