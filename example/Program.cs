/*
 * The library's start: registers the admin, prices the monitored time, excludes a domain, writes a
 * small pair of monitor logs as the engine would, loads them back and prints the top-10 report.
 */
using System;
using GoldLimiterShared.Controllers;
using GoldLimiterShared.Helpers;
using GoldLimiterShared.Models.AccessData;
using GoldLimiterShared.Models.MonitorSettings;

namespace GoldLimiterShared.Example
{
    static class Program
    {
        static void Main()
        {
            // MonitorSettingsController.Instance is one shared object. Per the report test,
            // reports price time with its Header.HourlyBillingRate, so the rate set below is the
            // one the report at the end uses.
            var settings = MonitorSettingsController.Instance;
            settings.Register("example-password", SecretQuestion.FavoriteBook, "Dune");
            Console.WriteLine("Admin logged in: {0}", settings.Login(Environment.MachineName, "example-password"));
            settings.Header.HourlyBillingRate = 20f;
            // Save writes the changed rate to disk. Until then it exists only in this instance.
            settings.Save();
            Console.WriteLine("Monitored: {0}, at {1} an hour", settings.GetTimePeriodString(), settings.Header.HourlyBillingRate);

            // The report below passes true as its last argument, which filters out excluded
            // domains. So the ads host's 5 minutes should be taken off the example.com line: 25 +
            // 30 + 40 = 95 minutes for www and mail.
            MonitorExcludedController.Instance.AddExcludedDomain("ads.example.com");
            MonitorExcludedController.Instance.Save();

            // One Wednesday of visits, times in local time: domain id, domain, hour, minutes spent
            var wednesday = new DateTime(2025, 6, 11);
            // Item1 is the domain id, Item2 the host, Item3 the hour after midnight and Item4 the
            // minutes. Id 1 appears twice, so both of its visits must end up in one domain row.
            var visits = new[]
            {
                Tuple.Create(1, "www.example.com", 9, 25), Tuple.Create(2, "ads.example.com", 9, 5),
                Tuple.Create(3, "mail.example.com", 10, 40), Tuple.Create(4, "news.example.org", 11, 15),
                Tuple.Create(1, "www.example.com", 13, 30), Tuple.Create(5, "video.example.net", 14, 55),
            };
            var writer = new AccessDataController();
            foreach (var visit in visits)
            {
                int id = visit.Item1;
                // The row is created only for an id's first visit. The second id-1 visit is added
                // to the existing row instead of adding a second row under the same key.
                if (!writer.DomainRows.ContainsKey(id))
                {
                    var domainRow = writer.GetNewMonitorDomainRow(visit.Item2);
                    domainRow.Id = id;
                    writer.DomainRows.Add(id, domainRow);
                }
                var time = wednesday.AddHours(visit.Item3);
                // Every visit here falls on the same date, so each domain gets one
                // DailyAccessData, keyed by days since 1970.
                long day = TimeHelper.GetTotalDaysUnix(time);
                var days = writer.DomainRows[id].DailyAccessData;
                if (!days.ContainsKey(day))
                    days.Add(day, new DailyAccessData(day));
                // The duration is stored as seconds in a short: 55 minutes becomes 3300. Anything
                // over 32767 seconds (about 546 minutes) would wrap when cast.
                days[day].MonitorAccessRows.Add(writer.GetNewMonitorAccessRow(id, TimeHelper.GetUnixTime(time), (short)(visit.Item4 * 60)));
            }
            // Load reads the files again only when this timestamp differs from the one it last
            // saw. A fresh value makes the Load below pick up these rows.
            writer.MonitorDomainHeader.Timestamp = DateTime.Now.Ticks;
            writer.Save(FileHelper.MonitorDomainLocation, FileHelper.MonitorAccessLocation);

            var reports = new AccessDataController();
            // With no arguments, Load reads the two default locations that Save just wrote.
            reports.Load();
            Console.WriteLine("Top 10, {0:d} - {1:d}:", reports.AllPeriodStartingDate, reports.AllPeriodEndingDate);
            // Both dates are the same Wednesday. The 0 keeps domains however little time they
            // have, and true applies the excluded list.
            foreach (var row in reports.GetTop10Domains(wednesday, wednesday, 0, true))
            {
                // Domain and time are left-aligned in 24 and 16 columns; the cost is right-aligned
                // in 8 columns with two decimals.
                Console.WriteLine("{0,-24}{1,-16}{2,8:0.00}", row.Domain, row.TotalSpentString, row.TotalCost);
                foreach (var subdomain in row.SortedSubdomainsByUsage)
                {
                    Console.WriteLine("    {0,-20}{1,-16}{2,8:0.00}", subdomain.Domain, subdomain.TotalSpentString, subdomain.TotalCost);
                }
            }
        }
    }
}
