/*
 * Loads two binary logs and builds reports from them. The domain file holds a header and then
 * MonitorDomainRow records. The access file holds a header and then MonitorAccessRow records,
 * which are linked to domains by id and grouped by local day number. The domain file must be
 * loaded first, because accesses whose DomainId is unknown are dropped. Domains are also placed in
 * a name-keyed tree using the levels DomainHelper reports. The report methods build a matching
 * tree of MonitorResultRow, then MonitorResultsHelper collapses it, sorts it, cuts it to a limit
 * and applies a time threshold.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GoldLimiterShared.Helpers;
using GoldLimiterShared.Models;
using GoldLimiterShared.Models.AccessData;
using GoldLimiterShared.Models.MonitorSettings;

namespace GoldLimiterShared.Controllers
{
    public class AccessDataController
    {
        static AccessDataController instance;
        /// <summary>
        /// Becomes true only after both files load successfully in Load. Clear sets it back to
        /// false.
        /// </summary>
        bool dataLoaded = false;
        public MonitorDomainHeader MonitorDomainHeader 
        {
            get { return m_monitorDomainHeader; }
        }
        public Dictionary<int, MonitorDomainRow> DomainRows 
        {
            get { return m_loadedDomainRows; }
        }

        public static AccessDataController Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new AccessDataController();
                }

                return instance;
            }
        }

        /// <summary>
        /// Besides Load, LoadTimeStamp also reads into this header, so checking the timestamp
        /// replaces the header currently held.
        /// </summary>
        MonitorDomainHeader m_monitorDomainHeader = new MonitorDomainHeader();
        /// <summary>
        /// Maps top-level domain names to tree nodes. Nodes may be real loaded rows or placeholder
        /// rows with Id -1 that only group children.
        /// </summary>
        Dictionary<string, MonitorDomainRow> m_domainRowsHierarchy = new Dictionary<string, MonitorDomainRow>();
        /// <summary>
        /// Maps domain ids to their rows. When the domain file contains a duplicate id, the first
        /// row wins and the later one is skipped.
        /// </summary>
        Dictionary<int, MonitorDomainRow> m_loadedDomainRows = new Dictionary<int, MonitorDomainRow>();
        MonitorAccessHeader m_monitorAccessHeader = new MonitorAccessHeader();
        /// <summary>
        /// Domain-file timestamp from the last load that succeeded. It starts at 0, and Load skips
        /// reloading while the file's timestamp still equals this value.
        /// </summary>
        long m_lastLoadedTimestamp;
        /// <summary>
        /// Smallest and largest access day numbers seen while loading. They start at long.MaxValue
        /// and long.MinValue so the first real day replaces both.
        /// </summary>
        long m_allPeriodStartingDay;
        long m_allPeriodEndingDay;

        /// <summary>
        /// Source names for PrepareTestData. A name's index in this list becomes its domain id, so
        /// the same name always gets the same id.
        /// </summary>
        readonly List<string> m_testDomainNames = new List<string>(new string[]
            {
                "www.facebook.com",
                "channel.124.facebook.com",
                "www.access.com",
                "io.www.myspace.com",
                "www.blic.rs",
                "krstarica.com",
                "something.com",
                "yahoo.com",
                "google.com",
                "tickle.com",
                "answers.com",
                "axiom.net",
                "nato.gov",
                "signal.com",
                "radioas.fm",
                "systemdev.com",
                "glupir.com",
                "secondhand.org",
                "funnyvideos.com",
                "mail.scrumble.com",
                "www.scrumble.com",
                "my.www.doctorme.org",
                "operations.com",
                "funnyhumor.com",
                "extremesports.com",
                "eurosport.tv",
                "eurosport2.tv",
                "magicmushroom.com",
                "blaze.com",
                "www.bing.com",
                "channel.welcome.com",
                "dither.net",
                "cydrel.com",
                "killingspree.com",
                "mysplashingscreen.com",
                "entertainmesometimes.com",
                "blazinghumor.com",
                "vicevi.com",
                "stumbleupon.com",
                "js.microsoft.com",
                "microsoft.com",
                "academy.com",
                "paperclip.com",
                "ads.blic.rs",
                "something.www.google.co.rs"
            });

        /// <summary>
        /// Sentinel start values: with no accesses loaded, the period properties fall back to
        /// DateTime.Now, and a period loop from MaxValue to MinValue runs zero times.
        /// </summary>
        public AccessDataController()
        {
            m_allPeriodStartingDay = long.MaxValue;
            m_allPeriodEndingDay = long.MinValue;
        }

        public bool DataLoaded
        {
            get { return dataLoaded; }
        }

        /// <summary>
        /// Places a loaded domain under its level-0 name. If a node for that name exists, the
        /// domain is pushed further down from it. Otherwise, when DomainHelper reports an IP address,
        /// the domain itself becomes the top-level node. If not, a placeholder node is
        /// created and the domain is pushed below it starting at level 1.
        /// </summary>
        void PushToHierarchyDomainRow(MonitorDomainRow domain)
        {
            bool isDomainIP;
            var name = DomainHelper.GetDomainNameOnLevel(domain.Domain, 0, out isDomainIP);
            if (m_domainRowsHierarchy.ContainsKey(name))
            {
                PushToHierarchyDomainRow(m_domainRowsHierarchy[name], domain, 1);
            }
            else
            {
                if (isDomainIP)
                {
                    m_domainRowsHierarchy.Add(name, domain);
                }
                else
                {
                    // Id -1 marks a grouping node that exists only in the tree and never in
                    // m_loadedDomainRows, so Save never writes it.
                    var rowToAdd = new MonitorDomainRow()
                    {
                        Domain = name,
                        Id = -1,
                        Parent = null
                    };
                    m_domainRowsHierarchy.Add(name, rowToAdd);
                    PushToHierarchyDomainRow(rowToAdd, domain, 1);
                }
            }
        }

        /// <summary>
        /// Walks one level deeper each call. A null name means DomainHelper has no more levels and
        /// ends the walk without attaching the domain. When the level's name equals the full
        /// domain, this is the domain's own spot. Otherwise the walk continues through an existing
        /// child, or through a new placeholder child.
        /// </summary>
        void PushToHierarchyDomainRow(MonitorDomainRow parentDomain, MonitorDomainRow domain, int level)
        {
            bool isDomainIP;
            var name = DomainHelper.GetDomainNameOnLevel(domain.Domain, level, out isDomainIP);
            if (name == null)
            {
                return;
            }

            if (name == domain.Domain)
            {
                // The real row is attached only if no node of that name is already there and the
                // domain is not an IP address. If a placeholder with that name was created earlier, it
                // stays, and the real row is left out of the tree.
                if (!parentDomain.SubDomains.ContainsKey(name) && !isDomainIP)
                {
                    domain.Parent = parentDomain;
                    parentDomain.SubDomains.Add(domain.Domain, domain);
                }
            }
            else
            {
                if (parentDomain.SubDomains.ContainsKey(name))
                {
                    PushToHierarchyDomainRow(parentDomain.SubDomains[name], domain, level + 1);
                }
                else
                {
                    var rowToAdd = new MonitorDomainRow()
                    {
                        Domain = name,
                        Id = -1,
                        Parent = parentDomain
                    };
                    // The placeholder is added before recursing, so later domains that share this
                    // name walk through it instead of creating a second one.
                    parentDomain.SubDomains.Add(name, rowToAdd);
                    PushToHierarchyDomainRow(rowToAdd, domain, level + 1);
                }
            }
        }

        /// <summary>
        /// Resets all loaded data except m_lastLoadedTimestamp. Because of that, a Load after Clear
        /// reads nothing while the domain file's timestamp stays the same.
        /// </summary>
        public void Clear()
        {
            m_monitorAccessHeader = new MonitorAccessHeader();
            m_monitorDomainHeader = new MonitorDomainHeader();
            m_loadedDomainRows = new Dictionary<int, MonitorDomainRow>();
            m_domainRowsHierarchy = new Dictionary<string, MonitorDomainRow>();
            m_allPeriodStartingDay = long.MaxValue;
            m_allPeriodEndingDay = long.MinValue;
            dataLoaded = false;
        }

        /// <summary>
        /// Fills m_loadedDomainRows with random 120-second accesses. At each step from `from` up to
        /// but not including `to`, it adds domainsPerInterval picks. For example, 00:00 to 01:00
        /// with a 15-minute interval and 2 picks per step gives 4 steps and 8 accesses.
        /// minutesInterval must be positive or the loop never ends. The tree, period bounds, daily
        /// totals and dataLoaded stay as Clear left them.
        /// </summary>
        internal void PrepareTestData(DateTime from, DateTime to, int domainsPerInterval, int minutesInterval)
        {
            Clear();

            var rand = new Random();

            for (DateTime currentTime = from; currentTime < to; currentTime = currentTime.AddMinutes(minutesInterval))
            {
                for (int j = 0; j < domainsPerInterval; j++)
                {
                    int randomDomain = rand.Next(0, m_testDomainNames.Count);
                    var domain = m_testDomainNames[randomDomain];
                    // Day number of the step, used as the key that groups accesses by day just as
                    // LoadMonitorAccess does.
                    long daysUnix = TimeHelper.GetTotalDaysUnix(currentTime);

                    var accessRow = new MonitorAccessRow()
                    {
                        DomainId = randomDomain,
                        Duration = 120,
                        AccessTime = TimeHelper.GetUnixTime(currentTime)
                    };

                    // Three cases: the domain already has a day entry, the domain exists but the
                    // day is new, or the domain itself is new. Each time the access ends up in
                    // that domain's list for that day.
                    if (m_loadedDomainRows.ContainsKey(randomDomain))
                    {
                        if (m_loadedDomainRows[randomDomain].DailyAccessData.ContainsKey(daysUnix))
                        {
                            m_loadedDomainRows[randomDomain].DailyAccessData[daysUnix].MonitorAccessRows.Add(accessRow);
                        }
                        else
                        {
                            var dailyAccessData = new DailyAccessData(daysUnix);
                            m_loadedDomainRows[randomDomain].DailyAccessData.Add(daysUnix, dailyAccessData);
                            dailyAccessData.MonitorAccessRows.Add(accessRow);
                        }
                        
                    }
                    else
                    {
                        var domainRow = new MonitorDomainRow()
                        {
                            Id = randomDomain,
                            Domain = domain, 
                        };
                        m_loadedDomainRows.Add(randomDomain, domainRow);

                        var dailyAccessData = new DailyAccessData(daysUnix);
                        m_loadedDomainRows[randomDomain].DailyAccessData.Add(daysUnix, dailyAccessData);
                        dailyAccessData.MonitorAccessRows.Add(accessRow);
                    }

                }
            }
        }

        public MonitorAccessRow GetNewMonitorAccessRow(int domainId, long accesTime, short duration)
        {
            return new MonitorAccessRow()
            {
                DomainId = domainId,
                AccessTime = accesTime,
                Duration = duration
            };
        }

        /// <summary>
        /// Id keeps its default value. The caller must set it before the row is stored in
        /// m_loadedDomainRows or saved.
        /// </summary>
        public MonitorDomainRow GetNewMonitorDomainRow(string domain)
        {
            return new MonitorDomainRow()
            {
                Domain = domain
            };
        }

        /// <summary>
        /// Loads from the fixed locations FileHelper provides, with the same checks as the two-path
        /// overload.
        /// </summary>
        public void Load()
        {
            Load(FileHelper.MonitorDomainLocation, FileHelper.MonitorAccessLocation);
        }

        /// <summary>
        /// Used to see geneenerated timestamp of database, because database doesn't open often and we need to trace
        /// changes in database few times per day. Opening file to read is too time consuming for tracing changes, 
        /// so instead we scan only first couple bytes of the database
        /// </summary>
        /// <param name="domainFileName"></param>
        /// <returns></returns>
        public long LoadTimeStamp(string domainFileName)
        {
            FileStream fileStreamDomain = null;
            try
            {
                // Only the header is read, so repeated checks stay cheap even when the rest of the
                // file is large.
                fileStreamDomain = FileHelper.OpenFileToRead(domainFileName);
                m_monitorDomainHeader.Load(fileStreamDomain);

                return m_monitorDomainHeader.Timestamp;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);

                // -1 covers every failure, including a missing file. Load treats a negative value
                // as "do not reload".
                return -1;
            }
            finally
            {
                if (fileStreamDomain != null)
                {
                    fileStreamDomain.Close();
                }
            }
        }

        /// <summary>
        /// Reloads only when both files exist, the timestamp can be read, and it differs from the
        /// last loaded one. For example, if the last load saw 500 and the header still says 500,
        /// nothing happens; if it now says 600, everything is cleared and read again.
        /// </summary>
        public void Load(string domainFileName, string accessFileName)
        {
            if (File.Exists(domainFileName) && File.Exists(accessFileName))
            {
                var lastTimestamp = LoadTimeStamp(domainFileName);
                if (lastTimestamp >= 0 && m_lastLoadedTimestamp != lastTimestamp)
                {
                    // Clearing first means a failed load leaves empty data with dataLoaded false,
                    // not a mix of old and new rows.
                    Clear();
                    // && stops early, so the access file is not read if the domain file fails.
                    // m_lastLoadedTimestamp is only updated on success, so the next call tries
                    // again.
                    if (LoadMonitorDomain(domainFileName) && LoadMonitorAccess(accessFileName))
                    {
                        dataLoaded = true;
                        m_lastLoadedTimestamp = m_monitorDomainHeader.Timestamp;
                    }
                    
                }
            }
        }

        public void Save(string domainFileName, string accessFileName)
        {
            // Domains are written before accesses, which matches the load order, since access rows
            // refer to domain ids.
            SaveMonitorDomain(domainFileName);
            SaveMonitorAccess(accessFileName);
        }

        void SaveMonitorAccess(string accessFileName)
        {
            using (var fileStream = FileHelper.OpenFileToWrite(accessFileName))
            {
                m_monitorAccessHeader.Save(fileStream);
                // Access rows are written grouped by domain and then by day, in dictionary order, not
                // in the order they were read.
                foreach (var domain in m_loadedDomainRows.Values)
                {
                    foreach (var access in domain.DailyAccessData.Values)
                    {
                        foreach (var row in access.MonitorAccessRows)
                        {
                            // Rows hold local time, as LoadMonitorAccess leaves them; the file holds UTC.
                            long utcTime = TimeHelper.ConvertLocalTimeToUnixUTC(row.AccessTime);
                            GetNewMonitorAccessRow(row.DomainId, utcTime, row.Duration).Save(fileStream);
                        }
                    }
                }
            }
        }

        void SaveMonitorDomain(string domainFileName)
        {
            // Only rows in m_loadedDomainRows are written after the header. Tree placeholders
            // exist only in m_domainRowsHierarchy and are never saved.
            using (var fileStream = FileHelper.OpenFileToWrite(domainFileName))
            {
                m_monitorDomainHeader.Save(fileStream);
                foreach (var domainRow in m_loadedDomainRows.Values)
                {
                    domainRow.Save(fileStream);
                }
            }
        }

        bool LoadMonitorDomain(string domainFileName)
        {
            FileStream fileStream = null;
            try
            {
                fileStream = FileHelper.OpenFileToRead(domainFileName);
                m_monitorDomainHeader.Load(fileStream);

                try
                {
                    // Rows are read until the stream runs out. The EndOfStreamException caught
                    // below is the normal way this loop ends, and a record cut off at the end of
                    // the file is dropped.
                    while (true)
                    {
                        var row = new MonitorDomainRow();
                        row.Load(fileStream);
                        // Rows with a duplicate id are skipped before being added to the tree, so
                        // the tree and the id map hold the same real rows.
                        if (!m_loadedDomainRows.ContainsKey(row.Id))
                        {
                            m_loadedDomainRows.Add(row.Id, row);
                            PushToHierarchyDomainRow(row);
                        }
                    }
                }
                catch (EndOfStreamException)
                {

                }
                return true;
            }
            catch (System.Exception ex)
            {
                // Any other failure is logged and reported as false. Rows read before the failure
                // remain in m_loadedDomainRows.
                Logger.LogException(ex);
                return false;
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
        /// Ranks domains by monitored time over a range of days, keeping up to 10. Passing
        /// DateTime.MinValue as `from` selects every loaded day. Only the day part of `from` and
        /// `to` is used, and both ends are inclusive, so day numbers 19000 to 19002 cover three
        /// days. Every domain gets a result row in the tree, even one with no accesses in the
        /// range.
        /// </summary>
        public List<MonitorResultRow> GetTop10Domains(DateTime from, DateTime to, int thresholdSecondsValue, bool filterExcluded)
        {
            long startingBillingDate;
            long endBillingDate;

            //For the entire period, we need a different starting and ending day to avoid beginning and ending
            //day parts in present results
            var resultsMap = new Dictionary<string, MonitorResultRow>();
            if (from == DateTime.MinValue)
            {
                startingBillingDate = m_allPeriodStartingDay;
                endBillingDate = m_allPeriodEndingDay;
            }
            else
            {
                startingBillingDate = TimeHelper.GetTotalDaysUnix(from);
                endBillingDate = TimeHelper.GetTotalDaysUnix(to);
            }

            foreach (var domain in m_loadedDomainRows.Values)
            {
                // The hourly rate comes from the settings header at the time of the call. Each
                // result row prices its own time with it.
                var resultRow = new MonitorResultRow(MonitorSettingsController.Instance.Header.HourlyBillingRate);
                resultRow.Domain = domain.Domain;
                MonitorResultsHelper.PushToHierarchyResultRow(resultsMap, resultRow);

                bool totalDaysCounted = false;
                // Day numbers are walked one by one and looked up in the domain's daily map. Days
                // with no entry are skipped.
                for (long i = startingBillingDate; i <= endBillingDate; i++)
                {
                    totalDaysCounted = false;
                    if (domain.DailyAccessData.ContainsKey(i))
                    {
                        foreach (var access in domain.DailyAccessData[i].MonitorAccessRows)
                        {
                            if (MonitorSettingsController.Instance.ShouldBeMonitored(domain.Domain, access.AccessTime))
                            {
                                if (!totalDaysCounted)
                                {
                                    // TotalDaysCounted comes from the whole requested range, not
                                    // from the days that have data. It is only set once the domain
                                    // has at least one monitored access, and otherwise stays at
                                    // its default.
                                    resultRow.TotalDaysCounted = MonitorSettingsController.Instance.GetDaysCountForMonitoring(startingBillingDate, endBillingDate);
                                    totalDaysCounted = true;
                                }

                                resultRow.AddTotalSecondsSpent(access.Duration);
                                resultRow.AccessData.Add(access);

                            }
                        }
                    }
                }
            }

            // Post-processing runs in a fixed order: collapse the tree at level 1, merge level rows
            // that have a single child, sort and cut to 10, then drop rows below the threshold.
            // Because the threshold runs after the cut, fewer than 10 rows can come back even when
            // more domains qualify.
            resultsMap = MonitorResultsHelper.CollapseMonitorResults(resultsMap, 1);

            resultsMap = MonitorResultsHelper.CollapseSingleChild(resultsMap);

            var importantResults = MonitorResultsHelper.RefineAndSortResults(resultsMap, 10, filterExcluded);

            importantResults = MonitorResultsHelper.ApplySpentThreshold(importantResults, thresholdSecondsValue);

            return importantResults;
        }

        /// <summary>
        /// Report for a single day. Only domains with an entry for that day get a result row, and
        /// each of those has TotalDaysCounted fixed at 1, even if none of its accesses pass
        /// ShouldBeMonitored.
        /// </summary>
        public List<MonitorResultRow> GetDomainsForDay(DateTime date, int topLimit, int thresholdSeconds, bool filterExcluded)
        {
            var resultsMap = new Dictionary<string, MonitorResultRow>();
            // The date is reduced to its day number, the same key LoadMonitorAccess uses, so the
            // time of day in `date` does not matter.
            long dateDaysUnix = TimeHelper.GetTotalDaysUnix(date);
            foreach (var domain in m_loadedDomainRows.Values)
            {
                if (domain.DailyAccessData.ContainsKey(dateDaysUnix))
                {
                    var resultRow = new MonitorResultRow(MonitorSettingsController.Instance.Header.HourlyBillingRate);
                    resultRow.Domain = domain.Domain;
                    MonitorResultsHelper.PushToHierarchyResultRow(resultsMap, resultRow);
                    resultRow.TotalDaysCounted = 1;
                    foreach (var access in domain.DailyAccessData[dateDaysUnix].MonitorAccessRows)
                    {
                        if (MonitorSettingsController.Instance.ShouldBeMonitored(domain.Domain, access.AccessTime))
                        {
                            resultRow.AddTotalSecondsSpent(access.Duration);
                            resultRow.AccessData.Add(access);
                        }
                    }
                }
            }

            resultsMap = MonitorResultsHelper.CollapseMonitorResults(resultsMap, 1);

            resultsMap = MonitorResultsHelper.CollapseSingleChild(resultsMap);

            // topLimit goes straight to RefineAndSortResults. The threshold is applied after the
            // cut, as in GetTop10Domains.
            var importantResults = MonitorResultsHelper.RefineAndSortResults(resultsMap, topLimit, filterExcluded);

            importantResults = MonitorResultsHelper.ApplySpentThreshold(importantResults, thresholdSeconds);

            return importantResults;
        }

        public DateTime AllPeriodStartingDate
        {
            get
            {
                // The sentinel check returns DateTime.Now when no access with a nonzero day has
                // been loaded.
                if (m_allPeriodStartingDay != long.MaxValue)
                {
                    return TimeHelper.GetDateTimeFromUnixDays(m_allPeriodStartingDay);
                }
                return DateTime.Now;
            }
        }

        public DateTime AllPeriodEndingDate
        {
            get
            {
                if (m_allPeriodEndingDay != long.MinValue)
                {
                    return TimeHelper.GetDateTimeFromUnixDays(m_allPeriodEndingDay);
                }
                return DateTime.Now;
            }
        }

        /// <summary>
        /// Same as GetTop10Domains except that it passes 0 as the limit to RefineAndSortResults,
        /// where GetTop10Domains passes 10.
        /// </summary>
        public List<MonitorResultRow> GetAllDomains(DateTime from, DateTime to, int thresholdSecondsValue, bool filterExcluded)
        {
            long startingBillingDate;
            long endBillingDate;

            //For the entire period, we need a different starting and ending day to avoid beginning and ending
            //day parts in present results
            var resultsMap = new Dictionary<string, MonitorResultRow>();
            if (from == DateTime.MinValue)
            {
                startingBillingDate = m_allPeriodStartingDay;
                endBillingDate = m_allPeriodEndingDay;
            }
            else
            {
                startingBillingDate = TimeHelper.GetTotalDaysUnix(from);
                endBillingDate = TimeHelper.GetTotalDaysUnix(to);
            }

            foreach (var domain in m_loadedDomainRows.Values)
            {
                var resultRow = new MonitorResultRow(MonitorSettingsController.Instance.Header.HourlyBillingRate);
                resultRow.Domain = domain.Domain;
                MonitorResultsHelper.PushToHierarchyResultRow(resultsMap, resultRow);

                bool totalDaysCounted = false;
                for (long i = startingBillingDate; i <= endBillingDate; i++)
                {
                    totalDaysCounted = false;
                    if (domain.DailyAccessData.ContainsKey(i))
                    {
                        
                        foreach (var access in domain.DailyAccessData[i].MonitorAccessRows)
                        {
                            if (MonitorSettingsController.Instance.ShouldBeMonitored(domain.Domain, access.AccessTime))
                            {
                                if (!totalDaysCounted)
                                {
                                    resultRow.TotalDaysCounted = MonitorSettingsController.Instance.GetDaysCountForMonitoring(startingBillingDate, endBillingDate);
                                    totalDaysCounted = true;
                                }

                                resultRow.AddTotalSecondsSpent(access.Duration);
                                resultRow.AccessData.Add(access);
                            }
                        }
                        
                    }
                }
            }

            resultsMap = MonitorResultsHelper.CollapseMonitorResults(resultsMap, 1);

            resultsMap = MonitorResultsHelper.CollapseSingleChild(resultsMap);

            var importantResults = MonitorResultsHelper.RefineAndSortResults(resultsMap, 0, filterExcluded);

            importantResults = MonitorResultsHelper.ApplySpentThreshold(importantResults, thresholdSecondsValue);

            return importantResults;
        }

        long GetUnixTime(DateTime time)
        {
            // Counts whole seconds since 1970-01-01 with no time-zone conversion, dropping
            // fractions. For example, 1970-01-02 00:00:30.7 gives 86430.
            var diff = time - new DateTime(1970, 1, 1);
            return (long)diff.TotalSeconds;
        }


        /// <summary>
        /// Reads access rows until the end of the file and attaches each one to its loaded domain
        /// under its local day number. Along the way it widens the all-period bounds and adds to
        /// each day's TotalTimeInSeconds. LoadMonitorDomain must run first, because rows whose
        /// DomainId is not yet loaded are skipped and do not affect the bounds.
        /// </summary>
        bool LoadMonitorAccess(string accessFileName)
        {
            FileStream fileStream = null;
            try
            {
                fileStream = File.OpenRead(accessFileName);
                m_monitorAccessHeader.Load(fileStream);

                try
                {
                    while (true)
                    {
                        var row =  new MonitorAccessRow();
                        row.Load(fileStream);

                        // AccessTime is turned into local time before the day number is derived,
                        // so an access is grouped under the local calendar day, not the UTC one.
                        row.AccessTime = TimeHelper.ConvertUnixUTCToLocalTime(row.AccessTime);

                        //Add row to the proper domain
                        if (m_loadedDomainRows.ContainsKey(row.DomainId))
                        {
                            var utDays = TimeHelper.GetTotalDaysUnixFromUnixTime(row.AccessTime);
                            // Day 0 is kept out of both period bounds, although its rows are still
                            // grouped under day 0 below.
                            if (m_allPeriodStartingDay > utDays && utDays != 0)
                            {
                                m_allPeriodStartingDay = utDays;
                            }

                            if (m_allPeriodEndingDay < utDays && utDays != 0)
                            {
                                m_allPeriodEndingDay = utDays;
                            }

                            if (m_loadedDomainRows[row.DomainId].DailyAccessData.ContainsKey(utDays))
                            {
                                // The running total is kept next to the row list, so a day's time
                                // can be read without summing its rows again.
                                m_loadedDomainRows[row.DomainId].DailyAccessData[utDays].TotalTimeInSeconds +=
                                    row.Duration;
                                m_loadedDomainRows[row.DomainId].DailyAccessData[utDays].MonitorAccessRows.Add(row);
                            }
                            else
                            {
                                //New date was found so we create a entry for it
                                var newDailyAccessData = new DailyAccessData(utDays);
                                newDailyAccessData.TotalTimeInSeconds += row.Duration;
                                newDailyAccessData.MonitorAccessRows.Add(row);
                                m_loadedDomainRows[row.DomainId].DailyAccessData.Add(utDays, newDailyAccessData);

                            }
                        }
                    }
                }
                catch (EndOfStreamException)
                {

                }

                // Reaching this line means the loop ended at the end of the file. Any other
                // exception skips it and goes to the handler below, which returns false.
                return true;
            }
            catch(System.Exception ex)
            {
                Logger.LogException(ex);
                return false;
            }
            finally
            {
                if (fileStream != null)
                {
                    fileStream.Close();
                }
            }
        }
        
    }
}
