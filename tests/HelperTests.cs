using System;
using GoldLimiterShared.Controllers;
using GoldLimiterShared.Helpers;
using GoldLimiterShared.Models.MonitorSettings;
using Xunit;

namespace GoldLimiterShared.Tests
{
    public class HelperTests
    {
        [Fact]
        public void PasswordPolicyGivesTheReasonAndItsMessage()
        {
            Assert.Equal(PasswordPolicyInfo.Ok, PasswordsHelper.CheckPasswordPolicy("abcd"));
            Assert.Equal(PasswordPolicyInfo.PasswordShort, PasswordsHelper.CheckPasswordPolicy("abc"));
            Assert.Equal(PasswordPolicyInfo.PasswordEmpty, PasswordsHelper.CheckPasswordPolicy("     "));
            Assert.Equal("- Password is ok", PasswordsHelper.GetPasswordPolicyInfoString(PasswordPolicyInfo.Ok));
            Assert.Equal("- Minimal length of password is 4 characters.",
                PasswordsHelper.GetPasswordPolicyInfoString(PasswordPolicyInfo.PasswordShort));
            Assert.Equal("- Empty passwords are not allowed",
                PasswordsHelper.GetPasswordPolicyInfoString(PasswordPolicyInfo.PasswordEmpty));
            Assert.Equal("900150983CD24FB0D6963F7D28E17F72", PasswordsHelper.EncodePassword("abc"));
        }

        [Fact]
        public void SecretQuestionsMapToTheirTextsBothWays()
        {
            Assert.Equal(6, SecretQuestionHelper.AllSecretQuestions.Length);
            foreach (var question in SecretQuestionHelper.AllSecretQuestions)
            {
                Assert.Equal(question, SecretQuestionHelper.GetSecretQuestionType(SecretQuestionHelper.GetSecretQuestion(question)));
            }
            Assert.Equal("What is the name of your first pet?", SecretQuestionHelper.GetSecretQuestion(SecretQuestion.FirstPetName));
            Assert.Equal(SecretQuestion.FavoriteMovie, SecretQuestionHelper.GetSecretQuestionType("  which is your FAVORITE movie? "));
            Assert.Throws<NotImplementedException>(() => SecretQuestionHelper.GetSecretQuestionType("Where were you born?"));
            Assert.Throws<NotImplementedException>(() => SecretQuestionHelper.GetSecretQuestion(SecretQuestion.Unknown));
        }

        [Fact]
        public void TimeHelperConvertsUnixTimeDaysAndWeekdays()
        {
            var time = new DateTime(1970, 1, 2, 0, 0, 30);
            Assert.Equal(86430, TimeHelper.GetUnixTime(time));
            Assert.Equal(1, TimeHelper.GetTotalDaysUnix(time));
            Assert.Equal(1, TimeHelper.GetTotalDaysUnixFromUnixTime(90000));
            Assert.Equal(time, TimeHelper.GetDateTimeFromUnixTime(86430));
            Assert.Equal(new DateTime(1970, 1, 2), TimeHelper.GetDateTimeFromUnixDays(1));
            long local = TimeHelper.ConvertUnixUTCToLocalTime(1750000000);
            Assert.Equal(1750000000, TimeHelper.ConvertLocalTimeToUnixUTC(local));

            var thursday = new DateTime(2025, 6, 12, 8, 0, 0);
            Assert.Equal(new DateTime(2025, 6, 9, 8, 0, 0), TimeHelper.FindPreviousDayOfWeek(DayOfWeek.Monday, thursday));
            Assert.Equal(thursday, TimeHelper.FindPreviousDayOfWeek(DayOfWeek.Thursday, thursday));
            // June has no 31st, so the walk goes back into May
            Assert.Equal(new DateTime(2025, 5, 31, 8, 0, 0), TimeHelper.FindPreviousDayOfMonth(31, thursday));

            foreach (DayOfWeek day in Enum.GetValues(typeof(DayOfWeek)))
            {
                Assert.Equal(day, TimeHelper.GetDayOfWeekFromDayOfWeekFlag(TimeHelper.GetDayOfWeekFlagFromDayOfWeek(day)));
            }
            Assert.Equal(DayOfWeekFlag.Sunday, TimeHelper.GetDayOfWeekFlagFromDayOfWeek(DayOfWeek.Sunday));
            Assert.Equal("Sat", TimeHelper.ToString(DayOfWeekFlag.Saturday));
            Assert.Equal("All", TimeHelper.ToString(DayOfWeekFlag.All));
            Assert.Equal("Non", TimeHelper.ToString(DayOfWeekFlag.Monday | DayOfWeekFlag.Friday));
        }
    }
}
