using System;
using System.IO;
using GoldLimiterShared.Helpers;

namespace GoldLimiterShared.Models.MonitorSettings
{
	/// <summary>
	/// Class represents report settings feature for email sender
	/// </summary>
	/// <remarks>
	/// There is only one email address that is supported for reporting so far
	/// </remarks>
	public class ReportSettings
	{
		private const int SecondsInHour = 3600; // Hour lasts in seconds
		/// <summary>
		/// Gets/set email address to which report will be sent
		/// set private in case where we should have more email addresses in future ;)
		/// </summary>
		public EmailSettings ReportToEmail { get; private set; }
		/// <summary>
		/// Gets/sets report settings types
		/// </summary>
		public ReportingType ReportSettingsType { get; set; }
		/// <summary>
		/// Gets/sets replay time, if daily replay is enabled
		/// </summary>
		public int DailyReportTime { get; set; }
		/// <summary>
		/// Gets/sets weekly report time, if weekly replay is enabled
		/// </summary>
		public int WeeklyReportTime { get; set; }
		/// <summary>
		/// Gets/sets day of the week when report is sent, if weekly replay is enabled
		/// </summary>
		public DayOfWeek WeeklyReportDay { get; set; }
		/// <summary>
		/// Gets/sets monthly report time, if monthly replay is enabled
		/// </summary>
		public int MonthlyReportTime { get; set; }
		/// <summary>
		/// Gets/sets day of the month when report will be sent. IMPORTANT: If month doesn't have ..., e.g. if MonthlyReportDay
		/// is set to 30 and current month has only 29 days, it will be sent in 29 days.
		/// </summary>
		public short MonthlyReportDay { get; set; }
		/// <summary>
		/// Gets/sets last daily report sent time
		/// </summary>
		public long LastDailyReportSentTime { get; set; }
		/// <summary>
		/// Gets/sets last weekly report sent time
		/// </summary>
		public long LastWeeklyReportSentTime { get; set; }
		/// <summary>
		/// Gets/sets last monthly report sent time
		/// </summary>
		public long LastMonthlyReportSentTime { get; set; }

		/// <summary>
		/// Copy my report settings to new report setting
		/// </summary>
		/// <param name="newReportSettings">Report settings to be written to</param>
		public void CopyTo(ReportSettings newReportSettings)
		{
			newReportSettings.ReportToEmail = new EmailSettings();
			this.ReportToEmail.CopyTo(newReportSettings.ReportToEmail);
			newReportSettings.ReportSettingsType = this.ReportSettingsType;
			newReportSettings.DailyReportTime = this.DailyReportTime;
			newReportSettings.WeeklyReportTime = this.WeeklyReportTime;
			newReportSettings.WeeklyReportDay = this.WeeklyReportDay;
			newReportSettings.MonthlyReportDay = this.MonthlyReportDay;
			newReportSettings.MonthlyReportTime = this.MonthlyReportTime;
			newReportSettings.LastDailyReportSentTime = this.LastDailyReportSentTime;
			newReportSettings.LastWeeklyReportSentTime = this.LastWeeklyReportSentTime;
			newReportSettings.LastMonthlyReportSentTime = this.LastMonthlyReportSentTime;
		} 

		/// <summary>
		/// Sets default values to settings file
		/// </summary>
		public void SetDefault()
		{
			// Email address default
			ReportToEmail = new EmailSettings();
			// Set default to daily report and weekly report
			ReportSettingsType = ReportingType.DailyReport | ReportingType.WeeklyReport;
			// Set report time to 09:00
			this.DailyReportTime = SecondsInHour * 9;
			this.WeeklyReportDay = DayOfWeek.Monday;
			this.WeeklyReportTime = SecondsInHour * 9;
			this.MonthlyReportDay = 1;
			this.MonthlyReportTime = SecondsInHour * 9;
			this.LastDailyReportSentTime = 0;
			this.LastMonthlyReportSentTime = 0;
			this.LastWeeklyReportSentTime = 0;
		}

		/// <summary>
		/// ctor
		/// </summary>
		public ReportSettings()
		{
			SetDefault();
		}

		/// <summary>
		/// Load from stream
		/// </summary>
		/// <param name="stream">Stream from which reference is returned</param>
		public void Load(Stream stream)
		{
			BinaryReader reader = new BinaryReader(stream);
			this.ReportToEmail.Load(stream);
			this.ReportSettingsType = (ReportingType)reader.ReadInt16();
			this.DailyReportTime = reader.ReadInt32();
			this.WeeklyReportTime = reader.ReadInt32();
			this.WeeklyReportDay = (DayOfWeek)(reader.ReadInt16());
			this.MonthlyReportTime = reader.ReadInt32();
			this.MonthlyReportDay = reader.ReadInt16();
			this.LastDailyReportSentTime = reader.ReadInt64();
			this.LastWeeklyReportSentTime = reader.ReadInt64();
			this.LastMonthlyReportSentTime = reader.ReadInt64();
		}

		/// <summary>
		/// Save to stream
		/// </summary>
		/// <param name="stream">Stream to where reference is saved</param>
		public void Save(Stream stream)
		{
			BinaryWriter writer = new BinaryWriter(stream);
			// E-mail address save
			this.ReportToEmail.Save(stream);
			// Short value save
			writer.Write((short)this.ReportSettingsType);
			// Integer (day time and week time, next not yet saved day)
			writer.Write(this.DailyReportTime);
			writer.Write(this.WeeklyReportTime);
			writer.Write((short)this.WeeklyReportDay);
			writer.Write(this.MonthlyReportTime);
			writer.Write(this.MonthlyReportDay);
			// And we finish with long lasts sent reports time
			writer.Write(this.LastDailyReportSentTime);
			writer.Write(this.LastWeeklyReportSentTime);
			writer.Write(this.LastMonthlyReportSentTime);
		}	
	}	
}
