/*
 * Tests the round trip of access data. Logs are built in memory with AddAccess, written by one
 * AccessDataController, read by another, then queried for reports. The first test checks that Load
 * re-reads only when the domain header timestamp changes, and that local times survive save and
 * load in a zone away from UTC. The second checks how reports group hosts under a domain level,
 * sort, cut and price them, with and without the shared excluded list. The third checks adding,
 * saving, loading, removing and filtering excluded domains.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GoldLimiterShared.Controllers;
using GoldLimiterShared.Helpers;
using GoldLimiterShared.Models.AccessData;
using GoldLimiterShared.Models.MonitorSettings;
using Xunit;

namespace GoldLimiterShared.Tests
{
    public class AccessDataTests
    {
        /// <summary>
        /// A Wednesday, midnight local time
        /// </summary>
        static readonly DateTime Wednesday = new DateTime(2025, 6, 11);

        /// <summary>
        /// Adds one access at a local time, as a load leaves it; Save writes it in UTC as the engine does
        /// </summary>
        internal static void AddAccess(AccessDataController controller, int id, string domain, DateTime localTime, short duration)
        {
            // The first access for an id creates its domain row; later accesses for that id reuse
            // it.
            if (!controller.DomainRows.ContainsKey(id))
            {
                var row = controller.GetNewMonitorDomainRow(domain);
                row.Id = id;
                controller.DomainRows.Add(id, row);
            }
            // The day key is taken from local time, matching the keys a load produces.
            long day = TimeHelper.GetTotalDaysUnix(localTime);
            var daily = controller.DomainRows[id].DailyAccessData;
            if (!daily.ContainsKey(day))
            {
                daily.Add(day, new DailyAccessData(day));
            }
            daily[day].MonitorAccessRows.Add(controller.GetNewMonitorAccessRow(id, TimeHelper.GetUnixTime(localTime), duration));
        }

        /// <summary>
        /// Runs a test with the local time zone set to the given one
        /// </summary>
        static void InTimeZone(string zone, Action test)
        {
            // .NET on Unix reads the local zone from TZ. ClearCachedData makes TimeZoneInfo.Local
            // pick up the change, both here and again after restoring.
            string previous = Environment.GetEnvironmentVariable("TZ");
            Environment.SetEnvironmentVariable("TZ", zone);
            TimeZoneInfo.ClearCachedData();
            try
            {
                test();
            }
            finally
            {
                // This runs even if the test fails. Setting null removes TZ again when it was
                // unset before.
                Environment.SetEnvironmentVariable("TZ", previous);
                TimeZoneInfo.ClearCachedData();
            }
        }

        [Fact]
        public void MonitorLogsAreWrittenAndLoadedBackOnlyWhenTheTimestampChanges()
        {
            // Away from UTC, where a time converted twice or not at all shows
            InTimeZone("Asia/Tokyo", () =>
            {
                var writer = new AccessDataController();
                AddAccess(writer, 1, "www.example.org", Wednesday.AddHours(10), 60);
                AddAccess(writer, 1, "www.example.org", Wednesday.AddHours(11), 40);
                // The Thursday access gives domain 1 a second day. Domain 2's Friday access
                // becomes the end of the whole period.
                AddAccess(writer, 1, "www.example.org", Wednesday.AddDays(1).AddHours(10), 30);
                AddAccess(writer, 2, "news.example.com", Wednesday.AddDays(2).AddHours(10), 45);
                writer.MonitorDomainHeader.Timestamp = 500;
                writer.Save(FileHelper.MonitorDomainLocation, FileHelper.MonitorAccessLocation);

                var reader = new AccessDataController();
                // A missing file gives -1 rather than an exception.
                Assert.Equal(-1, reader.LoadTimeStamp(FileHelper.MonitorDomainLocation + ".missing"));
                Assert.Equal(500, reader.LoadTimeStamp(FileHelper.MonitorDomainLocation));
                reader.Load();
                Assert.True(reader.DataLoaded);
                Assert.Equal("news.example.com", reader.DomainRows[2].Domain);
                var days = reader.DomainRows[1].DailyAccessData;
                Assert.Equal(2, days.Count);
                // 100 is the sum of the two Wednesday accesses, 60 + 40 seconds; Load fills the
                // total in.
                Assert.Equal(100, days[TimeHelper.GetTotalDaysUnix(Wednesday)].TotalTimeInSeconds);
                // The stored 11:00 comes back as the same Unix value. A time converted twice, or
                // not at all, would be nine hours off in Tokyo.
                Assert.Equal(TimeHelper.GetUnixTime(Wednesday.AddHours(11)),
                    days[TimeHelper.GetTotalDaysUnix(Wednesday)].MonitorAccessRows[1].AccessTime);
                Assert.Equal(Wednesday, reader.AllPeriodStartingDate);
                Assert.Equal(Wednesday.AddDays(2), reader.AllPeriodEndingDate);

                // After Clear, the file's timestamp is still 500, the value seen last. Load is
                // expected to skip reading, so DataLoaded is false and no rows are present.
                reader.Clear();
                reader.Load();
                Assert.False(reader.DataLoaded);
                Assert.Empty(reader.DomainRows);

                // Raising the timestamp to 600 makes the same reader load again.
                writer.MonitorDomainHeader.Timestamp = 600;
                writer.Save(FileHelper.MonitorDomainLocation, FileHelper.MonitorAccessLocation);
                reader.Load();
                Assert.True(reader.DataLoaded);
                Assert.Equal(2, reader.DomainRows.Count);

                // Loaded logs saved again, shorter, load back with the same times and no old rows
                reader.DomainRows[1].DailyAccessData.Remove(TimeHelper.GetTotalDaysUnix(Wednesday.AddDays(1)));
                // The rewrite is shorter than the file before it. The asserts below check that no
                // rows from the longer file are read back.
                reader.MonitorDomainHeader.Timestamp = 700;
                reader.Save(FileHelper.MonitorDomainLocation, FileHelper.MonitorAccessLocation);
                var again = new AccessDataController();
                again.Load();
                Assert.Equal(TimeHelper.GetUnixTime(Wednesday.AddHours(11)),
                    again.DomainRows[1].DailyAccessData[TimeHelper.GetTotalDaysUnix(Wednesday)].MonitorAccessRows[1].AccessTime);
                Assert.Single(again.DomainRows[1].DailyAccessData);
                // The outer Assert.Single checks domain 2 has one day; the inner one checks that
                // day has one access.
                Assert.Single(Assert.Single(again.DomainRows[2].DailyAccessData.Values).MonitorAccessRows);
            });
        }

        [Fact]
        public void ReportsGroupSortCutAndPriceTheLoadedLogs()
        {
            var writer = new AccessDataController();
            // The www and apps hosts group under one second-level domain. On Wednesday that is 3 ×
            // 600 + 1200 = 3000 seconds.
            AddAccess(writer, 1, "www.facebook.com", Wednesday.AddHours(10), 600);
            AddAccess(writer, 1, "www.facebook.com", Wednesday.AddHours(11), 600);
            AddAccess(writer, 1, "www.facebook.com", Wednesday.AddHours(12), 600);
            AddAccess(writer, 2, "apps.facebook.com", Wednesday.AddHours(10).AddMinutes(5), 1200);
            AddAccess(writer, 3, "mail.google.com", Wednesday.AddHours(14), 900);
            AddAccess(writer, 4, "example.org", Wednesday.AddHours(15), 300);
            // Saturday is not monitored by default
            AddAccess(writer, 4, "example.org", Wednesday.AddDays(3).AddHours(10), 3000);
            writer.MonitorDomainHeader.Timestamp = DateTime.Now.Ticks;
            // Separate ".report" files keep this test away from the default log locations.
            string domainFile = FileHelper.MonitorDomainLocation + ".report";
            string accessFile = FileHelper.MonitorAccessLocation + ".report";
            writer.Save(domainFile, accessFile);

            var settings = MonitorSettingsController.Instance;
            // SetDefault restores the default monitored days. Reports then price at 10 per hour.
            settings.MonitorSettings.SetDefault();
            settings.Header.HourlyBillingRate = 10f;
            var reports = new AccessDataController();
            reports.Load(domainFile, accessFile);

            // The range runs Wednesday to Saturday. Saturday is not monitored, so example.org
            // keeps only its 300 Wednesday seconds and ranks third.
            var top = reports.GetTop10Domains(Wednesday, Wednesday.AddDays(3), 0, false);
            Assert.Equal(new[] { "facebook.com", "mail.google.com", "example.org" }, top.Select(r => r.Domain));
            var facebook = top[0];
            Assert.Equal(new[] { "www.facebook.com", "apps.facebook.com" }, facebook.SortedSubdomainsByUsage.Select(r => r.Domain));
            Assert.Equal(3000, facebook.TotalSecondsSpent);
            // 3000 seconds is 50 minutes. The cost compared below is 10 × 3000 / 3600 ≈ 8.333,
            // checked to 3 decimals.
            Assert.Equal("0 hrs 50 min", facebook.TotalSpentString);
            Assert.Equal(10f * 3000 / 3600, facebook.TotalCost, 3);
            // Wednesday to Friday are the monitored days of the range
            Assert.Equal(1000, facebook.AverageSeconds);
            int total;
            // The total is 3000 + 900 + 300 = 3900 seconds.
            MonitorResultsHelper.GetTotals(top, out total);
            Assert.Equal(3900, total);

            // Only the date of 20:00 matters. The count of 1 keeps one domain, and, as asserted,
            // only its top host.
            var day = reports.GetDomainsForDay(Wednesday.AddHours(20), 1, 0, false);
            Assert.Equal("facebook.com", Assert.Single(day).Domain);
            Assert.Equal(new[] { "www.facebook.com" }, day[0].SortedSubdomainsByUsage.Select(r => r.Domain));

            // The 600 limit keeps the second domain's 900 seconds, while example.org is expected
            // to drop out.
            var all = reports.GetAllDomains(DateTime.MinValue, DateTime.MinValue, 600, false);
            Assert.Equal(new[] { "facebook.com", "mail.google.com" }, all.Select(r => r.Domain));

            // Excluding the apps host takes its 1200 seconds off: 3000 - 1200 = 1800.
            MonitorExcludedController.Instance.AddExcludedDomain("apps.facebook.com");
            try
            {
                var filtered = reports.GetTop10Domains(Wednesday, Wednesday.AddDays(3), 0, true);
                Assert.Equal(1800, filtered[0].TotalSecondsSpent);
                Assert.Equal(new[] { "www.facebook.com" }, filtered[0].SortedSubdomainsByUsage.Select(r => r.Domain));
            }
            finally
            {
                // The exclusion is removed in finally, so the shared list is left as the test
                // found it.
                MonitorExcludedController.Instance.RemoveExcludedDomain("apps.facebook.com");
            }

            // A domain after its subdomain, a host without a dot, a domain with time of its own and
            // one subdomain, and an excluded subdomain's time taken off before its level is ranked
            var mixed = new AccessDataController();
            // The expected totals trace as follows. example.com is 900 + 300 + 3600 = 4800, with
            // ads and www listed under it but not the bare domain. The .rs domain is 400 + 1000 =
            // 1400. "intranet" has no dot and stays whole at 600.
            string[] domains = { "www.example.com", "example.com", "intranet", "ads.example.com", "news.example.org", "blic.rs", "www.blic.rs" };
            short[] durations = { 900, 300, 600, 3600, 1800, 400, 1000 };
            var start = Wednesday.AddHours(9);
            for (int i = 0; i < domains.Length; i++)
            {
                AddAccess(mixed, i + 1, domains[i], start, durations[i]);
                // Each access starts when the one before it ends, so no two accesses overlap.
                start = start.AddSeconds(durations[i]);
            }
            mixed.MonitorDomainHeader.Timestamp = DateTime.Now.Ticks;
            mixed.Save(domainFile, accessFile);
            reports = new AccessDataController();
            reports.Load(domainFile, accessFile);
            // Each row is rendered as "domain seconds (host seconds, ...)". The parentheses appear
            // only when the row has subdomains.
            Func<List<MonitorResultRow>, string> text = rows => string.Join(", ", rows.Select(r => r.Domain + " " + r.TotalSecondsSpent
                + (r.SortedSubdomainsByUsage.Count > 0 ? " (" + string.Join(", ", r.SortedSubdomainsByUsage.Select(s => s.Domain + " " + s.TotalSecondsSpent)) + ")" : "")));
            string unfiltered = "example.com 4800 (ads.example.com 3600, www.example.com 900), news.example.org 1800, blic.rs 1400 (www.blic.rs 1000), intranet 600";
            Assert.Equal(unfiltered, text(reports.GetTop10Domains(Wednesday, Wednesday, 0, false)));
            // A day query with room for 10 is expected to give the same rows as the top 10 for
            // that single day.
            Assert.Equal(unfiltered, text(reports.GetDomainsForDay(Wednesday, 10, 0, false)));
            MonitorExcludedController.Instance.AddExcludedDomain("ads.example.com");
            try
            {
                // With ads excluded, example.com drops to 4800 - 3600 = 1200 and falls below
                // news.example.org (1800) and the .rs domain (1400). The total is 1800 + 1400 +
                // 1200 + 600 = 5000.
                top = reports.GetAllDomains(Wednesday, Wednesday, 0, true);
                Assert.Equal("news.example.org 1800, blic.rs 1400 (www.blic.rs 1000), example.com 1200 (www.example.com 900), intranet 600", text(top));
                MonitorResultsHelper.GetTotals(top, out total);
                Assert.Equal(5000, total);
            }
            finally
            {
                MonitorExcludedController.Instance.RemoveExcludedDomain("ads.example.com");
            }
        }

        [Fact]
        public void ExcludedDomainsAreKeptSortedSavedLoadedAndFiltered()
        {
            // A fresh instance is used, so the shared Instance's in-memory list is not touched.
            var excluded = new MonitorExcludedController();
            excluded.AddExcludedDomain("  Zeta.example ");
            excluded.AddExcludedDomain("alpha.example");
            excluded.AddExcludedDomain("ZETA.example");
            excluded.AddExcludedDomain("   ");
            // Input is trimmed and lower-cased. The differently cased duplicate and the blank
            // entry add nothing, and the list comes back sorted.
            Assert.Equal(new[] { "alpha.example", "zeta.example" }, excluded.ExcludedRows.Select(r => r.Domain));
            // A host under an excluded domain counts as excluded.
            Assert.True(excluded.IsExcluded("mail.alpha.example"));
            Assert.False(excluded.IsExcluded("beta.example"));
            try
            {
                Assert.True(excluded.Save());
                var loaded = new MonitorExcludedController();
                // The timestamp in the saved file is expected to match the saving instance's
                // LastLoadedTimestamp.
                Assert.Equal(excluded.LastLoadedTimestamp, loaded.LoadTimeStamp(FileHelper.MonitorExcludedAccessLocation));
                var rows = new List<MonitorResultRow>() { new MonitorResultRow(1f) { Domain = "zeta.example" }, new MonitorResultRow(1f) { Domain = "beta.example" } };
                Assert.Equal("beta.example", Assert.Single(loaded.FilterExcludedDomains(rows)).Domain);
                Assert.Equal(new[] { "alpha.example", "zeta.example" }, loaded.ExcludedRows.Select(r => r.Domain));

                // Removal ignores case. A second removal of the same domain returns false.
                Assert.True(loaded.RemoveExcludedDomain("ALPHA.example"));
                Assert.False(loaded.RemoveExcludedDomain("alpha.example"));
                loaded.AddExcludedDomain("beta.example");
                // An unsaved change stands until the file changes
                Assert.Empty(loaded.FilterExcludedDomains(rows));
                // The list overload also ignores case and removes both entries.
                loaded.RemoveExcludedDomain(new List<string>() { "Beta.example", "zeta.example" });
                Assert.Empty(loaded.ExcludedRows);
            }
            finally
            {
                // The file is deleted so later runs start without an excluded list on disk.
                File.Delete(FileHelper.MonitorExcludedAccessLocation);
            }
        }
    }
}
