using System.Linq;
using GoldLimiterShared.Helpers;
using System.IO;

namespace GoldLimiterShared.Models.MonitorSettings
{
	/// <summary>
	/// Class defines one row in exluded domains access file
	/// </summary>
	public class MonitorExcludedRow
	{
		/// <summary>
		/// Length of a domain
		/// </summary>
		private const int DomainLength = 256;
		/// <summary>
		/// Excluded domain
		/// </summary>
		public string Domain { get; set; }

		/// <summary>
		/// Ctor
		/// </summary>
		public MonitorExcludedRow()
		{
			Domain = string.Empty;
		}

		/// <summary>
		/// Ctor which accepts a domain
		/// </summary>
		/// <param name="domain"></param>
		public MonitorExcludedRow(string domain)
		{
			this.Domain = domain;
		}

		/// <summary>
		/// Saves monitor excluded row to stream
		/// </summary>
		/// <param name="stream"></param>
		public void Save(Stream stream)
		{
			DatabaseHelper.SaveString(stream, Domain, DomainLength);
		}

		/// <summary>
		/// Loads monitor excluded row from a stream
		/// </summary>
		/// <param name="stream"></param>
		public void Load(Stream stream)
		{
			Domain = DatabaseHelper.ReadString(stream, DomainLength);
		}
	}
}
