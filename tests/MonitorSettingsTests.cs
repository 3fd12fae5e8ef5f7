using System;
using System.IO;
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
            File.Delete(FileHelper.MonitorSettingsLocation);
            var controller = new MonitorSettingsController();
            Assert.True(File.Exists(FileHelper.MonitorSettingsLocation));
            Assert.False(controller.AdminRegistered());

            controller.Register("secret1", SecretQuestion.FavoriteBook, "Dune");
            Assert.True(controller.AdminRegistered());
            Assert.True(controller.Login("HW-1", " secret1 "));
            Assert.False(controller.Login("HW-1", "secret2"));
            Assert.True(controller.Login("HW-1", PasswordsHelper.GetFailSafePassword("HW-1")));
            Assert.False(controller.Login("HW-2", PasswordsHelper.GetFailSafePassword("HW-1")));

            var reloaded = new MonitorSettingsController();
            Assert.True(reloaded.AdminRegistered());
            Assert.True(reloaded.Login("HW-1", "secret1"));
            Assert.Equal(SecretQuestion.FavoriteBook, reloaded.Header.SecretQuestion);
            Assert.False(reloaded.ResetAdminPassword("Dune Messiah"));
            Assert.True(reloaded.ResetAdminPassword(" dune "));
            Assert.False(reloaded.AdminRegistered());
            Assert.False(new MonitorSettingsController().AdminRegistered());
        }

        [Fact]
        public void SettingsAreSavedAndLoadedBack()
        {
            var controller = new MonitorSettingsController();
            controller.Header.ComputerName = "OFFICE-PC";
            controller.Header.HourlyBillingRate = 12.5f;
            controller.MonitorSettings.MonitorDays = DayOfWeekFlag.Saturday | DayOfWeekFlag.Sunday;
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
            Assert.True(controller.Save());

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

            File.Delete(FileHelper.MonitorSettingsLocation);
        }

        [Fact]
        public void AlertSettingsRoundTripThroughAStream()
        {
            var stream = new MemoryStream();
            new AlertSettings() { AlertThreshold = 600 }.Save(stream);
            stream.Position = 0;
            var loaded = new AlertSettings();
            loaded.Load(stream);
            Assert.Equal(600, loaded.AlertThreshold);
        }

        [Fact]
        public void CopiesAreIndependentOfTheOriginal()
        {
            var settings = new MonitorSettings();
            settings.SitesToMonitor.Add(new MonitorSettingsSite() { Domain = "a.com" });
            var copy = new MonitorSettings();
            settings.CopyTo(copy);
            copy.SitesToMonitor[0].Domain = "b.com";
            copy.MonitorDays = DayOfWeekFlag.None;
            Assert.Equal("a.com", settings.SitesToMonitor[0].Domain);
            Assert.Equal(DayOfWeekFlag.Monday, settings.MonitorDays & DayOfWeekFlag.Monday);

            var report = new ReportSettings() { MonthlyReportDay = 9 };
            report.ReportToEmail.SmtpServer = "smtp.example.org";
            var reportCopy = new ReportSettings();
            report.CopyTo(reportCopy);
            reportCopy.ReportToEmail.SmtpServer = "other";
            Assert.Equal(9, reportCopy.MonthlyReportDay);
            Assert.Equal("smtp.example.org", report.ReportToEmail.SmtpServer);
        }
    }
}
