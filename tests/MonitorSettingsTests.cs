/*
 * Checks the monitoring settings controller, the program options controller and the settings
 * models they persist. Most tests build MonitorSettingsController or ProgramSettingsController
 * objects over the same files on disk. A test deletes a file to start from defaults, then builds a
 * second controller to prove what was written. The report test instead works on the shared
 * Instance and puts its report defaults back at the end. Monitoring times are seconds after
 * midnight, and report days are day numbers counted from the Unix epoch through TimeHelper.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using GoldLimiterShared.Controllers;
using GoldLimiterShared.Helpers;
using GoldLimiterShared.Models;
using GoldLimiterShared.Models.MonitorSettings;
using Xunit;

// The controllers are singletons over shared files: tests run one at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GoldLimiterShared.Tests
{
    public class MonitorSettingsTests
    {
        [Fact]
        public void AdminAccountRegistersLogsInResetsAndSurvivesReload()
        {
            // With the settings file deleted the constructor starts from nothing, and the next
            // assertion shows it writes a new file at once, with no admin registered yet.
            File.Delete(FileHelper.MonitorSettingsLocation);
            var controller = new MonitorSettingsController();
            Assert.True(File.Exists(FileHelper.MonitorSettingsLocation));
            Assert.False(controller.AdminRegistered());

            // Registration stores the password with a secret question and its answer, which
            // ResetAdminPassword checks later.
            controller.Register("secret1", SecretQuestion.FavoriteBook, "Dune");
            Assert.True(controller.AdminRegistered());
            // Login trims the typed password, so surrounding spaces still match, while a different
            // password fails.
            Assert.True(controller.Login("HW-1", " secret1 "));
            Assert.False(controller.Login("HW-1", "secret2"));
            // The fail-safe password depends on the hardware ID passed in: the one made for HW-1
            // opens HW-1 but not HW-2.
            Assert.True(controller.Login("HW-1", PasswordsHelper.GetFailSafePassword("HW-1")));
            Assert.False(controller.Login("HW-2", PasswordsHelper.GetFailSafePassword("HW-1")));

            // A second controller reads the file the first one wrote, so Register must have saved
            // the password and secret question itself, with no Save call.
            var reloaded = new MonitorSettingsController();
            Assert.True(reloaded.AdminRegistered());
            Assert.True(reloaded.Login("HW-1", "secret1"));
            Assert.Equal(SecretQuestion.FavoriteBook, reloaded.Header.SecretQuestion);
            // The answer check ignores case and surrounding spaces but needs the whole answer: "
            // dune " resets and "Dune Messiah" does not. After a reset no admin is registered, and
            // a fresh controller shows the removal reached the file.
            Assert.False(reloaded.ResetAdminPassword("Dune Messiah"));
            Assert.True(reloaded.ResetAdminPassword(" dune "));
            Assert.False(reloaded.AdminRegistered());
            Assert.False(new MonitorSettingsController().AdminRegistered());

            // Register trims the password as Login does
            reloaded.Register("Tulip24 ", SecretQuestion.FavoriteBook, "Dune");
            Assert.True(reloaded.Login("HW-1", "Tulip24 "));
        }

        [Fact]
        public void SettingsAreSavedAndLoadedBack()
        {
            // Every field set below must survive Save and a load by a fresh controller.
            var controller = new MonitorSettingsController();
            controller.Header.ComputerName = "OFFICE-PC";
            controller.Header.HourlyBillingRate = 12.5f;
            controller.MonitorSettings.MonitorDays = DayOfWeekFlag.Saturday | DayOfWeekFlag.Sunday;
            // Interval bounds are seconds after midnight: 8 * 3600 is 8:00 and 20 * 3600 is 20:00.
            controller.MonitorSettings.MonitorInterval1From = 8 * 3600;
            controller.MonitorSettings.MonitorInterval1To = 20 * 3600;
            controller.MonitorSettings.MonitorSiteSettings = MonitorSitesType.MonitorSpecificSites;
            controller.MonitorSettings.SitesToMonitor.Add(new MonitorSettingsSite() { Domain = "example.org" });
            controller.ReportSettings.ReportSettingsType = ReportingType.MonthlyReport;
            controller.ReportSettings.MonthlyReportDay = 15;
            controller.ReportSettings.WeeklyReportDay = DayOfWeek.Friday;
            controller.ReportSettings.ReportToEmail.Email = "boss@example.org";
            controller.ReportSettings.ReportToEmail.SmtpServerPort = 587;
            controller.ReportSettings.ReportToEmail.SmtpRequiresAuthentication = true;
            // Save returns true here, and it also stamps the header, as the Timestamp check after
            // loading shows.
            Assert.True(controller.Save());

            // Loading into a new controller proves the values come from the file and not from
            // memory.
            var loaded = new MonitorSettingsController();
            Assert.Equal("OFFICE-PC", loaded.Header.ComputerName);
            Assert.Equal(12.5f, loaded.Header.HourlyBillingRate);
            Assert.True(loaded.Header.Timestamp > 0);
            Assert.Equal(DayOfWeekFlag.Saturday | DayOfWeekFlag.Sunday, loaded.MonitorSettings.MonitorDays);
            Assert.Equal(20 * 3600, loaded.MonitorSettings.MonitorInterval1To);
            Assert.Equal(MonitorSitesType.MonitorSpecificSites, loaded.MonitorSettings.MonitorSiteSettings);
            Assert.Equal("example.org", Assert.Single(loaded.MonitorSettings.SitesToMonitor).Domain);
            Assert.Equal(ReportingType.MonthlyReport, loaded.ReportSettings.ReportSettingsType);
            Assert.Equal(15, loaded.ReportSettings.MonthlyReportDay);
            Assert.Equal(DayOfWeek.Friday, loaded.ReportSettings.WeeklyReportDay);
            Assert.Equal("boss@example.org", loaded.ReportSettings.ReportToEmail.Email);
            Assert.Equal(587, loaded.ReportSettings.ReportToEmail.SmtpServerPort);
            Assert.True(loaded.ReportSettings.ReportToEmail.SmtpRequiresAuthentication);

            // Removing the file keeps these values away from later tests that build a controller.
            File.Delete(FileHelper.MonitorSettingsLocation);
        }

        [Fact]
        public void AlertSettingsRoundTripThroughAStream()
        {
            var stream = new MemoryStream();
            new AlertSettings() { AlertThreshold = 600 }.Save(stream);
            // Save leaves the position at the end of what it wrote, so the stream is rewound
            // before Load reads it.
            stream.Position = 0;
            var loaded = new AlertSettings();
            loaded.Load(stream);
            Assert.Equal(600, loaded.AlertThreshold);
        }

        [Fact]
        public void CopiesAreIndependentOfTheOriginal()
        {
            // CopyTo copies the site entries themselves, not just the list: renaming the copy's
            // site leaves the original at "a.com".
            var settings = new MonitorSettings();
            settings.SitesToMonitor.Add(new MonitorSettingsSite() { Domain = "a.com" });
            var copy = new MonitorSettings();
            settings.CopyTo(copy);
            copy.SitesToMonitor[0].Domain = "b.com";
            copy.MonitorDays = DayOfWeekFlag.None;
            Assert.Equal("a.com", settings.SitesToMonitor[0].Domain);
            // A new MonitorSettings already has Monday among its days, so this shows that clearing
            // the copy's days left the original's alone.
            Assert.Equal(DayOfWeekFlag.Monday, settings.MonitorDays & DayOfWeekFlag.Monday);

            // The nested e-mail settings are copied, not shared: changing the copy's SMTP server
            // leaves the original's in place, while MonthlyReportDay reaches the copy.
            var report = new ReportSettings() { MonthlyReportDay = 9 };
            report.ReportToEmail.SmtpServer = "smtp.example.org";
            var reportCopy = new ReportSettings();
            report.CopyTo(reportCopy);
            reportCopy.ReportToEmail.SmtpServer = "other";
            Assert.Equal(9, reportCopy.MonthlyReportDay);
            Assert.Equal("smtp.example.org", report.ReportToEmail.SmtpServer);
        }

        [Fact]
        public void MonitoringRulesAndThePeriodText()
        {
            // GetTimePeriodString formats clock times by the current culture, and en-US gives
            // "9:00 AM". The finally block puts the previous culture back for later tests on this
            // thread.
            var previous = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            try
            {
                var controller = new MonitorSettingsController();
                var settings = controller.MonitorSettings;
                // Days are cleared and defaults applied. Everything below relies on the resulting
                // Monday-to-Friday, 9:00-to-17:00 setup, which spans 8 * 3600 seconds.
                settings.MonitorDays = DayOfWeekFlag.None;
                settings.SetDefault();
                Assert.Equal("Mon - Fri, 9:00 AM - 5:00 PM", controller.GetTimePeriodString());
                Assert.Equal(8 * 3600, controller.MonitoringPeriodSeconds);
                Assert.True(controller.IsMonitoredDay(DayOfWeek.Friday));
                Assert.False(controller.IsMonitoredDay(DayOfWeek.Sunday));
                // Wednesday to the next Wednesday holds six working days
                Assert.Equal(6, controller.GetDaysCountForMonitoring(new DateTime(2025, 6, 11), new DateTime(2025, 6, 18)));
                // The day-number overload counts three here: from a Wednesday to the following
                // Sunday, only Wednesday, Thursday and Friday are monitored days.
                Assert.Equal(3, controller.GetDaysCountForMonitoring(
                    TimeHelper.GetTotalDaysUnix(new DateTime(2025, 6, 11)), TimeHelper.GetTotalDaysUnix(new DateTime(2025, 6, 15))));

                // ShouldBeMonitored takes Unix seconds. Both 9:00 and 17:00 exactly are inside,
                // while one second after 17:00 is outside. Three days later is a Saturday, which
                // is not a monitored day.
                long wednesday = TimeHelper.GetUnixTime(new DateTime(2025, 6, 11));
                Assert.True(controller.ShouldBeMonitored("example.org", wednesday + 9 * 3600));
                Assert.True(controller.ShouldBeMonitored("example.org", wednesday + 17 * 3600));
                Assert.False(controller.ShouldBeMonitored("example.org", wednesday + 17 * 3600 + 1));
                Assert.False(controller.ShouldBeMonitored("example.org", wednesday + 3 * 86400 + 10 * 3600));
                // Once specific sites are chosen, only listed domains are monitored, and the match
                // ignores case: "EXAMPLE.org" finds the "Example.org" entry.
                settings.MonitorSiteSettings = MonitorSitesType.MonitorSpecificSites;
                settings.SitesToMonitor.Add(new MonitorSettingsSite() { Domain = "Example.org" });
                Assert.True(controller.ShouldBeMonitored("EXAMPLE.org", wednesday + 10 * 3600));
                Assert.False(controller.ShouldBeMonitored("other.org", wednesday + 10 * 3600));

                // Each pair sets the days and expects the text. A run of consecutive days, counted
                // from Monday, becomes "first - last", and a single day stands alone. Separate
                // runs are joined with ", ", so dropping Wednesday gives "Mon - Tue, Thu - Sun".
                var texts = new[]
                {
                    Tuple.Create(DayOfWeekFlag.All & ~DayOfWeekFlag.Monday & ~DayOfWeekFlag.Saturday & ~DayOfWeekFlag.Sunday, "Tue - Fri"),
                    Tuple.Create(DayOfWeekFlag.Saturday | DayOfWeekFlag.Sunday, "Sat - Sun"),
                    Tuple.Create(DayOfWeekFlag.Sunday, "Sun"),
                    Tuple.Create(DayOfWeekFlag.All & ~DayOfWeekFlag.Wednesday, "Mon - Tue, Thu - Sun"),
                    Tuple.Create(DayOfWeekFlag.Monday | DayOfWeekFlag.Wednesday, "Mon, Wed"),
                    Tuple.Create(DayOfWeekFlag.All & ~DayOfWeekFlag.Sunday, "Mon - Sat"),
                    Tuple.Create(DayOfWeekFlag.All, "Mon - Sun"),
                };
                foreach (var text in texts)
                {
                    settings.MonitorDays = text.Item1;
                    Assert.Equal(text.Item2 + ", 9:00 AM - 5:00 PM", controller.GetTimePeriodString());
                }
                // An interval ending at 24 * 3600, the end of the day, is shown as "<All day>"
                // even though it still starts at 9:00.
                settings.MonitorInterval1To = 24 * 3600;
                Assert.Equal("<All day>", controller.GetTimePeriodForDayString());
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = previous;
            }
        }

        [Fact]
        public void ReportsAreDueForTheDaysWeeksAndMonthsSinceTheLastOne()
        {
            // The daily catch-up reads the monitored days of the shared instance
            var controller = MonitorSettingsController.Instance;
            // Days and report settings on the shared instance are reset to the defaults that the
            // expected values below are computed from.
            controller.MonitorSettings.MonitorDays = DayOfWeekFlag.None;
            controller.MonitorSettings.SetDefault();
            var report = controller.ReportSettings;
            report.SetDefault();
            var thursday = new DateTime(2025, 6, 12, 10, 0, 0);
            // Report days are day numbers from the Unix epoch, so one less than Thursday's number
            // is the Wednesday before it.
            long wednesday = TimeHelper.GetTotalDaysUnix(thursday) - 1;

            // At 10:00 on Thursday the daily report for Wednesday is due, and two hours earlier
            // nothing is due yet.
            Assert.Equal(new[] { wednesday }, controller.GetDaysForSending(thursday));
            Assert.Empty(controller.GetDaysForSending(thursday.AddHours(-2)));
            // The weekly period is the last full Monday-to-Sunday week before the current week,
            // and the monthly period is the whole previous month. Both ends carry the 10:00 clock
            // time of the moment passed in, not midnight.
            var week = Assert.Single(controller.GetWeeksForSending(thursday));
            Assert.Equal(new DateTime(2025, 6, 2, 10, 0, 0), week.Start);
            Assert.Equal(new DateTime(2025, 6, 8, 10, 0, 0), week.End);
            var month = Assert.Single(controller.GetMonthsForSending(thursday));
            Assert.Equal(new DateTime(2025, 5, 1, 10, 0, 0), month.Start);
            Assert.Equal(new DateTime(2025, 5, 31, 10, 0, 0), month.End);
            Assert.Empty(controller.GetMonthsForSending(thursday.AddHours(-2)));

            // The last reports went out on Friday, April 1st and Monday, May 26th: the catch-up skips the weekend
            report.LastDailyReportSentTime = wednesday - 5;
            // The list starts with the day of the last daily report itself. It then skips
            // wednesday - 4 and wednesday - 3, the weekend days outside the monitored Monday to
            // Friday.
            Assert.Equal(new[] { wednesday - 5, wednesday - 2, wednesday - 1, wednesday }, controller.GetDaysForSending(thursday));
            // With the last monthly report in the month before last, two periods are owed, each
            // starting on the first day of its month.
            report.LastMonthlyReportSentTime = TimeHelper.GetTotalDaysUnix(new DateTime(2025, 4, 1));
            Assert.Equal(new[] { new DateTime(2025, 4, 1, 10, 0, 0), new DateTime(2025, 5, 1, 10, 0, 0) },
                controller.GetMonthsForSending(thursday).Select(p => p.Start));
            // A last weekly report on the Monday two weeks back leaves two full weeks owed: the
            // one starting that Monday and the one after it.
            report.LastWeeklyReportSentTime = TimeHelper.GetTotalDaysUnix(new DateTime(2025, 5, 26));
            Assert.Equal(2, controller.GetWeeksForSending(thursday).Count);

            // The default daily report time is not after the monitoring end. A weekly time of 17 *
            // 3600 counts as after it, so a time equal to the 17:00 end is treated as after.
            Assert.False(controller.IsReportTimeAfterMonitorTime(ReportingType.DailyReport));
            report.WeeklyReportTime = 17 * 3600;
            Assert.True(controller.IsReportTimeAfterMonitorTime(ReportingType.WeeklyReport));

            // A month lacking the report day has it on its last day
            report.MonthlyReportDay = 30;
            // The monthly report time is 8:00, yet the period ends carry 9:00, the clock time of
            // the moment passed in.
            report.MonthlyReportTime = 8 * 3600;
            report.LastMonthlyReportSentTime = TimeHelper.GetTotalDaysUnix(new DateTime(2024, 1, 30));
            // The month after the last report has only 29 days, so report day 30 moves to its last
            // day. The period then ends on the day before, the 28th.
            month = Assert.Single(controller.GetMonthsForSending(new DateTime(2024, 2, 29, 9, 0, 0)));
            Assert.Equal(new[] { new DateTime(2024, 1, 30, 9, 0, 0), new DateTime(2024, 2, 28, 9, 0, 0) }, new[] { month.Start, month.End });
            // After a report on the 31st, the next month has 30 days, so its report falls on the
            // 30th and the period ends on the 29th. The next 31st is still ahead at the moment
            // given, so only one period is due.
            report.MonthlyReportDay = 31;
            report.LastMonthlyReportSentTime = TimeHelper.GetTotalDaysUnix(new DateTime(2025, 3, 31));
            month = Assert.Single(controller.GetMonthsForSending(new DateTime(2025, 5, 10, 9, 0, 0)));
            Assert.Equal(new[] { new DateTime(2025, 3, 31, 9, 0, 0), new DateTime(2025, 4, 29, 9, 0, 0) }, new[] { month.Start, month.End });
            // The shared instance's report settings go back to defaults so later users of Instance
            // don't inherit the changes made here.
            report.SetDefault();
        }

        [Fact]
        public void ProgramSettingsStartWithDefaultsAndAreLoadedBack()
        {
            // Without an options file the controller starts from defaults: first run is set, and
            // the free-activation e-mail is empty rather than null.
            File.Delete(FileHelper.OptionsFileLocation_GoldMonitor);
            var controller = new ProgramSettingsController();
            Assert.True(controller.Options.FirstRun);
            Assert.Equal(string.Empty, controller.Options.FreeActivationSettings.Email);

            controller.Options.FirstRun = false;
            controller.Options.FreeActivationSettings.FullName = "Ann Smith";
            controller.Options.FreeActivationSettings.Email = "ann@example.org";
            controller.Options.FreeActivationSettings.DontShowAgain = true;
            // A second controller then reads the saved file back; Registered was never set, so it
            // stays false.
            controller.Save();

            var loaded = new ProgramSettingsController().Options;
            Assert.False(loaded.FirstRun);
            Assert.Equal("Ann Smith", loaded.FreeActivationSettings.FullName);
            Assert.Equal("ann@example.org", loaded.FreeActivationSettings.Email);
            Assert.True(loaded.FreeActivationSettings.DontShowAgain);
            Assert.False(loaded.FreeActivationSettings.Registered);
            // Deleting the file lets the next run start from defaults again.
            File.Delete(FileHelper.OptionsFileLocation_GoldMonitor);
        }
    }
}
