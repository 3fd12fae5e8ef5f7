using System;
using System.Collections.Generic;
using System.Linq;
using GoldLimiterShared.Helpers;
using System.IO;
using GoldLimiterShared.Models.MonitorSettings;
using System.Collections.ObjectModel;

namespace GoldLimiterShared.Controllers
{
	/// <summary>
	/// Class controlls monitor ignored domains from excluded access file
	/// </summary>
	public class MonitorExcludedController
	{
		/// <summary>
		/// Excluded rows
		/// </summary>
		private List<MonitorExcludedRow> m_excludedRows = new List<MonitorExcludedRow>();
		/// <summary>
		/// Header for file
		/// </summary>
		private MonitorExcludedHeader m_header = new MonitorExcludedHeader();
		/// <summary>
		/// True singleton
		/// </summary>
		private static MonitorExcludedController m_instance;
		/// <summary>
		/// Last timestamp of a file being loaded
		/// </summary>
		private long m_lastLoadedTimestamp = 0;
		/// <summary>
		/// Get instance
		/// </summary>
		public static MonitorExcludedController Instance
		{
			get
			{
				if (m_instance == null)
				{
					m_instance = new MonitorExcludedController();
				}
				return m_instance;
			}
		}
		/// <summary>
		/// Rows that should be deleted from excluded domain
		/// </summary>
		List<MonitorExcludedRow> m_rowsForDelete = new List<MonitorExcludedRow>();
		/// <summary>
		/// Ctor
		/// </summary>
		public MonitorExcludedController()
		{
		}

		/// <summary>
		/// Gets readonly collection of excluded domains
		/// </summary>
		public ReadOnlyCollection<MonitorExcludedRow> ExcludedRows
		{
			get
			{
				return m_excludedRows.AsReadOnly(); 
			}
		}

		/// <summary>
		/// Adds excluded domain
		/// </summary>
		/// <param name="domain"></param>
		public void AddExcludedDomain(string domain)
		{
			bool isAlreadyAdded = false;
			// Check domain for emtpy 
			domain = domain.Trim();
			if (string.IsNullOrEmpty(domain) == false)
			{
				domain = domain.ToLower();
				// First we must make it sure that it doesn't already exist
				foreach (MonitorExcludedRow row in m_excludedRows)
				{
					if (row.Domain.Equals(domain))
					{
						isAlreadyAdded = true;
						break;
					}
				}
				// Check if we already have it in our excluded list
				if (isAlreadyAdded == false)
				{
					m_excludedRows.Add(new MonitorExcludedRow(domain));
					m_excludedRows.Sort((a, b) => a.Domain.CompareTo(b.Domain));
				}
			}
		}

		/// <summary>
		/// Remove excluded domain
		/// </summary>
		/// <param name="domainsForRemove">Array of domains to be removed from excluded list</param>
		public bool RemoveExcludedDomain(List<string> domainsForRemove)
		{
			foreach (string stringDomain in domainsForRemove)
			{
				foreach (MonitorExcludedRow row in m_excludedRows)
				{
					if (row.Domain.ToLower().Equals(stringDomain.ToLower()))
					{
						m_rowsForDelete.Add(row);
					}
				}
			}

			foreach (MonitorExcludedRow rowForRemove in m_rowsForDelete)
			{
				m_excludedRows.Remove(rowForRemove);
			}
			return true;
		}

		/// <summary>
		/// Removes exluded domain from a list
		/// </summary>
		/// <param name="domain">Domain to be removed</param>
		/// <returns>Returns true if it has been removed</returns>
		public bool RemoveExcludedDomain(string domain)
		{
			foreach (MonitorExcludedRow row in m_excludedRows)
			{
				if (row.Domain.ToLower().Equals(domain.ToLower()))
				{
					m_excludedRows.Remove(row);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Filters excluded domains
		/// </summary>
		/// <param name="resultRows">Result rows to be filtered</param>
		public List<MonitorResultRow> FilterExcludedDomains(List<MonitorResultRow> resultRows)
		{
		    Load();
			List<MonitorResultRow> filteredList = new List<MonitorResultRow>();
			foreach (MonitorResultRow row in resultRows)
			{
				if (IsExcluded(row.Domain) == false)
				{
					// Its not excluded, add it
					filteredList.Add(row);
                    row.SortedSubdomainsByUsage = FilterExcludedDomains(row.SortedSubdomainsByUsage);
				}
				else
				{
					if (row.Parent != null) 
					{
						// Update parent - remove seconds from parent for time spent
						row.Parent.AddTotalSecondsSpent(row.TotalSecondsSpent * -1);
					}
				}
			}
			return filteredList;
		}

		/// <summary>
		/// Checks if domain is exluded or not
		/// </summary>
		/// <param name="domain"></param>
		/// <returns>TRUE if it is excluded, FALSE otherwise</returns>
		public bool IsExcluded(string domain)
		{
			string lowerDomain = domain.ToLower();
			foreach (MonitorExcludedRow row in m_excludedRows)
			{
				// The domain itself or any of its subdomains
				if (lowerDomain == row.Domain.ToLower() || lowerDomain.EndsWith("." + row.Domain.ToLower()))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Saves monitor excluded access file
		/// </summary>
		public bool Save()
		{
			return this.Save(FileHelper.MonitorExcludedAccessLocation);
		}

		/// <summary>
		/// Saves to a specific file
		/// </summary>
		/// <param name="fileName"></param>
		/// <returns></returns>
		private bool Save(string fileName)
		{
			FileStream stream = null;
			try
			{
				stream = FileHelper.OpenFileToWrite(fileName);
				m_header.Timestamp = DateTime.Now.Ticks;
				m_lastLoadedTimestamp = m_header.Timestamp;
				m_header.Save(stream);
				foreach (MonitorExcludedRow row in m_excludedRows)
				{
					row.Save(stream);
				}
				return true;
			}
			catch (Exception ex)
			{
				Logger.LogException(ex);
				return false;
			}
			finally
			{
				if (stream != null)
				{
					stream.Close();
				}
			}
		}

		/// <summary>
		/// Loads monitor excluded access file
		/// </summary>
		public bool Load()
		{
			return Load(FileHelper.MonitorExcludedAccessLocation);
		}

		/// <summary>
		/// Gets the time stamp of a last loaded file
		/// </summary>
		public long LastLoadedTimestamp{
			get{
				return m_lastLoadedTimestamp;
			}
		}

		/// <summary>
		///  Load time stamp
		/// </summary>
		/// <param name="domainFileName">File from which time stamp has to be loaded</param>
		/// <returns>Timestamp</returns>
		public long LoadTimeStamp(string domainFileName)
		{
		    FileStream fileStream = null;
		    try
		    {
		        fileStream = FileHelper.OpenFileToRead(domainFileName);
		        m_header.Load(fileStream);
		        return m_header.Timestamp;
		    }
		    catch (Exception ex)
		    {
		        Logger.LogException(ex);
		        return -1;
		    }
		    finally
		    {
		        if (fileStream != null)
                {
		            fileStream.Close();
		        }
		    }
		}

		/// <summary>
		/// Loads domains from a specific path
		/// </summary>
		/// <param name="fileName"></param>
		/// <returns></returns>
		private bool Load(string fileName)
		{
			FileStream stream = null;
			if (File.Exists(fileName))
			{
				long timeStamp = LoadTimeStamp(fileName);
				if (timeStamp >= 0 && m_lastLoadedTimestamp != timeStamp)
				{
					try
					{
						stream = FileHelper.OpenFileToRead(fileName);
						m_header.Load(stream);
						m_excludedRows = new List<MonitorExcludedRow>();
						while (stream.Position < stream.Length)
						{
							MonitorExcludedRow row = new MonitorExcludedRow();
							row.Load(stream);
							m_excludedRows.Add(row);
						}
						m_excludedRows.Sort((a,b)=>a.Domain.CompareTo(b.Domain));
						m_lastLoadedTimestamp = timeStamp;
					}
					catch (FileNotFoundException)
					{
						
					}
					catch (Exception ex)
					{
						Logger.LogException(ex);
						return false;
					}
					finally
					{
						if (stream != null)
						{
							stream.Close();
						}
					}
				}
			}
			return true;
		}
	}
}
