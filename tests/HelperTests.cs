/*
 * Unit tests for the static helpers. Each test feeds known inputs and checks exact outputs:
 * password policy and its messages, secret-question texts, Unix time and weekday conversions,
 * currency text and the region combo box, a window region cut from a bitmap, domain levels, the
 * admin logged-in flag and fixed-length string fields. The culture test restores the thread
 * culture in finally so later tests see it unchanged.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using GoldLimiterShared.Controllers;
using GoldLimiterShared.Helpers;
using GoldLimiterShared.Models;
using GoldLimiterShared.Models.MonitorSettings;
using GoldLimiterShared.Models.Permission;
using Xunit;

namespace GoldLimiterShared.Tests
{
    public class HelperTests
    {
        [Fact]
        public void PasswordPolicyGivesTheReasonAndItsMessage()
        {
            // Four characters pass, three are too short, and a blank password is reported as empty
            // rather than short.
            Assert.Equal(PasswordPolicyInfo.Ok, PasswordsHelper.CheckPasswordPolicy("abcd"));
            Assert.Equal(PasswordPolicyInfo.PasswordShort, PasswordsHelper.CheckPasswordPolicy("abc"));
            Assert.Equal(PasswordPolicyInfo.PasswordEmpty, PasswordsHelper.CheckPasswordPolicy("     "));
            Assert.Equal("- Password is ok", PasswordsHelper.GetPasswordPolicyInfoString(PasswordPolicyInfo.Ok));
            Assert.Equal("- Minimal length of password is 4 characters.",
                PasswordsHelper.GetPasswordPolicyInfoString(PasswordPolicyInfo.PasswordShort));
            Assert.Equal("- Empty passwords are not allowed",
                PasswordsHelper.GetPasswordPolicyInfoString(PasswordPolicyInfo.PasswordEmpty));
            // The encoded form is 32 uppercase hex digits, which fits the 40-character password
            // field of the settings header.
            Assert.Equal("90DAD17FCFF9DC007EECF3757E79146E", PasswordsHelper.EncodePassword("abc"));
        }

        [Fact]
        public void SecretQuestionsMapToTheirTextsBothWays()
        {
            // There are six questions. Each must map to its text and back to the same value.
            Assert.Equal(6, SecretQuestionHelper.AllSecretQuestions.Length);
            foreach (var question in SecretQuestionHelper.AllSecretQuestions)
            {
                Assert.Equal(question, SecretQuestionHelper.GetSecretQuestionType(SecretQuestionHelper.GetSecretQuestion(question)));
            }
            Assert.Equal("What is the name of your first pet?", SecretQuestionHelper.GetSecretQuestion(SecretQuestion.FirstPetName));
            // Text lookup ignores case and surrounding spaces.
            Assert.Equal(SecretQuestion.FavoriteMovie, SecretQuestionHelper.GetSecretQuestionType("  which is your FAVORITE movie? "));
            // Unrecognised text, and the Unknown value, throw instead of returning a default.
            Assert.Throws<NotImplementedException>(() => SecretQuestionHelper.GetSecretQuestionType("Where were you born?"));
            Assert.Throws<NotImplementedException>(() => SecretQuestionHelper.GetSecretQuestion(SecretQuestion.Unknown));
        }

        [Fact]
        public void TimeHelperConvertsUnixTimeDaysAndWeekdays()
        {
            var time = new DateTime(1970, 1, 2, 0, 0, 30);
            // One day plus 30 seconds is 86400 + 30 = 86430. No zone shift is applied to the
            // DateTime passed in.
            Assert.Equal(86430, TimeHelper.GetUnixTime(time));
            Assert.Equal(1, TimeHelper.GetTotalDaysUnix(time));
            // 90000 / 86400 is about 1.04, which gives day 1.
            Assert.Equal(1, TimeHelper.GetTotalDaysUnixFromUnixTime(90000));
            Assert.Equal(time, TimeHelper.GetDateTimeFromUnixTime(86430));
            Assert.Equal(new DateTime(1970, 1, 2), TimeHelper.GetDateTimeFromUnixDays(1));
            // Converting to local time and back must return the original Unix value.
            long local = TimeHelper.ConvertUnixUTCToLocalTime(1750000000);
            Assert.Equal(1750000000, TimeHelper.ConvertLocalTimeToUnixUTC(local));

            var thursday = new DateTime(2025, 6, 12, 8, 0, 0);
            // Thursday 12 June walks back to Monday 9 June, keeping the 08:00 time.
            Assert.Equal(new DateTime(2025, 6, 9, 8, 0, 0), TimeHelper.FindPreviousDayOfWeek(DayOfWeek.Monday, thursday));
            // When the day already matches, the date itself is returned, not a week earlier.
            Assert.Equal(thursday, TimeHelper.FindPreviousDayOfWeek(DayOfWeek.Thursday, thursday));
            // June has no 31st, so the walk goes back into May
            Assert.Equal(new DateTime(2025, 5, 31, 8, 0, 0), TimeHelper.FindPreviousDayOfMonth(31, thursday));

            // Every weekday must survive the round trip through its flag.
            foreach (DayOfWeek day in Enum.GetValues(typeof(DayOfWeek)))
            {
                Assert.Equal(day, TimeHelper.GetDayOfWeekFromDayOfWeekFlag(TimeHelper.GetDayOfWeekFlagFromDayOfWeek(day)));
            }
            Assert.Equal(DayOfWeekFlag.Sunday, TimeHelper.GetDayOfWeekFlagFromDayOfWeek(DayOfWeek.Sunday));
            Assert.Equal("Sat", TimeHelper.ToString(DayOfWeekFlag.Saturday));
            Assert.Equal("All", TimeHelper.ToString(DayOfWeekFlag.All));
            // A single flag gives a short name and All gives "All". A combination such as Monday
            // with Friday gives "Non".
            Assert.Equal("Non", TimeHelper.ToString(DayOfWeekFlag.Monday | DayOfWeekFlag.Friday));
        }

        [Fact]
        public void CurrencyTextAndTheRegionComboBox()
        {
            var previous = Thread.CurrentThread.CurrentCulture;
            // The current region is read once per process, from the culture of that moment
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                // A known region code formats in that region's style whatever the thread culture
                // is. The lowercase code is expected to give an empty string.
                Assert.Equal("$1,234.50", CurrencyHelper.GetCurrencyText(1234.5f, "USA"));
                Assert.Equal(string.Empty, CurrencyHelper.GetCurrencyText(1234.5f, "usa"));
                using (var form = new Form())
                {
                    var comboBox = new ComboBox();
                    // The combo box is put on a form so it gets the binding context that
                    // SelectedValue needs.
                    form.Controls.Add(comboBox);
                    CurrencyHelper.FillComboBox(comboBox);
                    Assert.True(comboBox.Items.Count > 100);
                    // The current region follows the de-DE culture set above.
                    Assert.Equal("DEU", CurrencyHelper.GetCurrentRegionISO());
                    Assert.Equal("DEU", comboBox.SelectedValue);
                    comboBox.SelectedValue = "USA";
                    // Text shows the region's display name for the selected code.
                    Assert.Equal("United States", comboBox.Text);
                    // German formatting uses a dot for thousands, a comma for decimals and puts
                    // the symbol after the number.
                    Assert.Equal("1.234,50 \u20ac", CurrencyHelper.GetCurrencyText(1234.5f, "DEU"));
                }
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = previous;
            }
        }

        [Fact]
        public void WindowRegionLeavesOutTheKeyColour()
        {
            // A 4 × 3 bitmap is filled with the key colour, then three pixels are painted another
            // colour. The region must contain exactly the non-key pixels.
            using (var bitmap = new Bitmap(4, 3))
            {
                using (var graphics = Graphics.FromImage(bitmap))
                {
                    graphics.Clear(Color.Magenta);
                }
                bitmap.SetPixel(1, 0, Color.Black);
                bitmap.SetPixel(2, 0, Color.Black);
                bitmap.SetPixel(3, 2, Color.White);
                Region region = DrawingHelper.GetRegion(bitmap, Color.Magenta);
                Assert.True(region.IsVisible(1, 0));
                Assert.True(region.IsVisible(2, 0));
                Assert.True(region.IsVisible(3, 2));
                Assert.False(region.IsVisible(0, 0));
                Assert.False(region.IsVisible(3, 0));
                Assert.False(region.IsVisible(1, 1));
            }
        }

        [Fact]
        public void DomainLevelsKeepTwoPartEndingsAndWholeAddresses()
        {
            bool isIP;
            // Level 1 keeps the last two labels, level 0 the last one.
            Assert.Equal("example.com", DomainHelper.GetDomainNameOnLevel("a.b.example.com", 1, out isIP));
            Assert.Equal("com", DomainHelper.GetDomainNameOnLevel("a.b.example.com", 0, out isIP));
            // For a two-part ending such as co.rs, level 0 is the whole ending and level 1 adds
            // one label to it.
            Assert.Equal("example.co.rs", DomainHelper.GetDomainNameOnLevel("www.example.co.rs", 1, out isIP));
            Assert.Equal("co.rs", DomainHelper.GetDomainNameOnLevel("www.example.co.rs", 0, out isIP));
            // A level deeper than the name allows gives null.
            Assert.Null(DomainHelper.GetDomainNameOnLevel("example.com", 2, out isIP));
            Assert.Equal("localhost", DomainHelper.GetDomainNameOnLevel("localhost", 0, out isIP));
            Assert.False(isIP);
            // An IP address is returned whole, with isIP set.
            Assert.Equal("192.168.1.10", DomainHelper.GetDomainNameOnLevel("192.168.1.10", 0, out isIP));
            Assert.True(isIP);
        }

        [Fact]
        public void AdminLoggedInFlagFollowsTheLastSetting()
        {
            // The flag is set and read back twice to show that the last setting wins.
            LocalSettingsHelper.AdminCurrentlyLoggedIn(true);
            Assert.True(LocalSettingsHelper.AdminCurrentlyLoggedIn());
            LocalSettingsHelper.AdminCurrentlyLoggedIn(false);
            Assert.False(LocalSettingsHelper.AdminCurrentlyLoggedIn());
        }

        [Fact]
        public void FixedLengthStringsKeepTheFieldsAfterThemInPlace()
        {
            var stream = new MemoryStream();
            // Each field is padded to its length, so the next field starts at a fixed offset. 20 +
            // 10 × 2 + 5 = 45, so the Unicode length is in characters of two bytes each.
            DatabaseHelper.SaveString(stream, "kid", 20);
            DatabaseHelper.SaveStringUnicode(stream, "\u017dika", 10);
            DatabaseHelper.SaveString(stream, "end", 5);
            Assert.Equal(45, stream.Length);
            stream.Position = 0;
            Assert.Equal("kid", DatabaseHelper.ReadString(stream, 20));
            Assert.Equal("\u017dika", DatabaseHelper.ReadStringUnicode(stream, 10));
            Assert.Equal("end", DatabaseHelper.ReadString(stream, 5));

            // There are seven category types, none of them Custom. The four permission types must
            // come in this order.
            Assert.Equal(7, DatabaseHelper.AllDatabaseCategoryTypes.Length);
            Assert.DoesNotContain(CategoryType.Custom, DatabaseHelper.AllDatabaseCategoryTypes);
            Assert.Equal(new[] { PermissionType.NormalLock, PermissionType.TimeLock, PermissionType.TotalLock, PermissionType.DurationLock },
                DatabaseHelper.AllPermissionTypes);
        }
    }
}
