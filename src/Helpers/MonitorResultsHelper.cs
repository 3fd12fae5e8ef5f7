/*
 * Shapes trees of per-domain monitor results for reporting. PushToHierarchyResultRow builds the
 * tree by splitting each domain into levels through DomainHelper and creating intermediate rows as
 * needed. RefineAndSortResults drops empty rows, sorts by time spent, filters excluded domains and
 * keeps the top entries at every level, filling SortedSubdomainsByUsage. The collapse methods
 * flatten the tree. GetTotals follows SortedSubdomainsByUsage, so it relies on
 * RefineAndSortResults having run first.
 */
using System;
using System.Collections.Generic;
using GoldLimiterShared.Controllers;
using GoldLimiterShared.Models.AccessData;
using GoldLimiterShared.Models.MonitorSettings;

namespace GoldLimiterShared.Helpers
{
    public static class MonitorResultsHelper
    {
        /// <summary>
        /// Returns the rows desiredLevel steps below the start row, or a shallower row whose branch
        /// has no subdomains. Take a root with child A, which has child X, and child B, which has
        /// none. Level 2 returns X and B, and level 1 returns A and B. A root with no subdomains
        /// returns itself.
        /// </summary>
        static List<MonitorResultRow> ExtractMonitorResultRowsFromLevel(MonitorResultRow parentResultRow, int desiredLevel, int level)
        {
            List<MonitorResultRow> result = new List<MonitorResultRow>();

            if (parentResultRow.SubDomains.Count == 0)
            {
                result.Add(parentResultRow);
            }
            else
            {
                foreach (var monitorResultRow in parentResultRow.SubDomains.Values)
                {
                    if (level == desiredLevel)
                    {
                        result.Add(monitorResultRow);
                    }
                    else
                    {
                        result.AddRange(ExtractMonitorResultRowsFromLevel(monitorResultRow, desiredLevel, level + 1));
                    }
                }
            }
            return result;
        }

        public static Dictionary<string, MonitorResultRow> CollapseMonitorResults(Dictionary<string, MonitorResultRow> resultRows, int collapseLevel)
        {
            Dictionary<string, MonitorResultRow> result = new Dictionary<string, MonitorResultRow>();
            if (collapseLevel <= 0)
            {

                // Returns the same dictionary instance, not a copy.
                return resultRows;
            }

            foreach (var monitorResultRow in resultRows.Values)
            {
                var dividedRows = ExtractMonitorResultRowsFromLevel(monitorResultRow, collapseLevel, 1);

                foreach (var monitorResultRowDivided in dividedRows)
                {
                    // Rows are reused, not copied, and are keyed by their own Domain. Two
                    // extracted rows with the same domain make Add throw.
                    result.Add(monitorResultRowDivided.Domain, monitorResultRowDivided);
                }
            }
            return result;
        }

        /// <summary>
        /// Collects access rows from the given rows and, recursively, from their
        /// SortedSubdomainsByUsage, so only subdomains that RefineAndSortResults kept contribute.
        /// The merged list is sorted by AccessTime, ascending.
        /// </summary>
        static List<MonitorAccessRow> ExtractAndSortAccessData(List<MonitorResultRow> monitorResultRows)
        {
            List<MonitorAccessRow> result = new List<MonitorAccessRow>();

            foreach (var monitorResultRow in monitorResultRows)
            {
                result.AddRange(monitorResultRow.AccessData);
                result.AddRange(ExtractAndSortAccessData(monitorResultRow.SortedSubdomainsByUsage));
            }

            result.Sort((monitorAccessRow1, monitorAccessRow2) =>
                monitorAccessRow1.AccessTime.CompareTo(monitorAccessRow2.AccessTime));

            return result;
        }

        /// <summary>
        /// Counts the length of the union of access intervals. Sorted by start, each access adds
        /// only the part that ends after lastEnd. For accesses 0+10, 5+10, 12+2 and 20+5, it adds
        /// 10, then 15-10=5, then nothing because 14 is not past 15, then 5, for a total of 20.
        /// </summary>
        public static void GetTotals(List<MonitorResultRow> monitorResultRows, out int totalSeconds)
        {

            long totalTime = 0;
            long lastEnd = 0;

            List<MonitorAccessRow> accessRows = ExtractAndSortAccessData(monitorResultRows);

            foreach (var monitorAccessRow in accessRows)
            {
                if (monitorAccessRow.AccessTime + monitorAccessRow.Duration > lastEnd)
                {
                    totalTime += (monitorAccessRow.AccessTime + monitorAccessRow.Duration - (lastEnd > monitorAccessRow.AccessTime ? lastEnd : monitorAccessRow.AccessTime));
                    lastEnd = monitorAccessRow.AccessTime + monitorAccessRow.Duration;
                }
            }

            totalSeconds = (int)totalTime;
        }

        static MonitorResultRow CollapseSingleChild(MonitorResultRow parentResultRow)
        {
            MonitorResultRow result = null;
            // Only the level rows that the tree makes, with no accesses of their own, are collapsed.
            if (parentResultRow.SubDomains.Count == 1 && parentResultRow.AccessData.Count == 0)
            {
                foreach (var monitorResultRow in parentResultRow.SubDomains.Values)
                {
                    result = CollapseSingleChild(monitorResultRow);
                    // This changes the tree: the returned row is reparented to the parent of the
                    // chain's top, which skips the intermediate rows.
                    result.Parent = parentResultRow.Parent;
                }
            }
            else
            {
                return parentResultRow;
            }

            return result;
        }

        /// <summary>
        /// Keys can change here, because each row is stored under the Domain of its collapsed row.
        /// </summary>
        public static Dictionary<string, MonitorResultRow> CollapseSingleChild(Dictionary<string, MonitorResultRow> resultRows)
        {
            Dictionary<string, MonitorResultRow> result = new Dictionary<string, MonitorResultRow>();

            foreach (var monitorResultRow in resultRows.Values)
            {
                var collapsedRow = CollapseSingleChild(monitorResultRow);
                if (collapsedRow != null)
                {
                    result.Add(collapsedRow.Domain, collapsedRow);
                }
                else
                {
                    result.Add(monitorResultRow.Domain, monitorResultRow);
                }
            }

            return result;
        }

        /// <summary>
        /// Keeps, in their original order, the rows whose TotalSecondsSpent is at least
        /// spentThreshold. Only this level is checked.
        /// </summary>
        public static List<MonitorResultRow> ApplySpentThreshold(List<MonitorResultRow> resultRows, int spentThreshold)
        {
            List<MonitorResultRow> result = new List<MonitorResultRow>();

            foreach (var monitorResultRow in resultRows)
            {
                if (monitorResultRow.TotalSecondsSpent >= spentThreshold)
                {
                    result.Add(monitorResultRow);
                }
            }

            return result;
        }

        /// <summary>
        /// Repeats the whole process on each row's SubDomains first, so the time of excluded
        /// subdomains is taken off before this level is ranked and cut. Then it removes rows with
        /// no seconds spent or no days counted from the passed dictionary itself and sorts the
        /// rest by time spent, descending, with Domain as the tie-break.
        /// </summary>
        public static List<MonitorResultRow> RefineAndSortResults(Dictionary<string, MonitorResultRow> resultRows, int takeTopNumber, bool filterExcluded)
        {
            foreach (var monitorResultRow in resultRows.Values)
            {
                monitorResultRow.SortedSubdomainsByUsage = RefineAndSortResults(monitorResultRow.SubDomains, takeTopNumber, filterExcluded);
            }

            List<MonitorResultRow> resultsToRemove = new List<MonitorResultRow>();
            foreach (var monitorResultRow in resultRows.Values)
            {
                if (monitorResultRow.TotalSecondsSpent == 0 ||
                    monitorResultRow.TotalDaysCounted == 0)
                {
                    resultsToRemove.Add(monitorResultRow);
                }
            }

            // Rows are removed in a second loop because changing a Dictionary while enumerating it
            // throws.
            foreach (var monitorResultRow in resultsToRemove)
            {
                resultRows.Remove(monitorResultRow.Domain);
            }


            List<MonitorResultRow> sortedElementsByUsage = new List<MonitorResultRow>();

            foreach (var monitorResultRow in resultRows.Values)
            {
                sortedElementsByUsage.Add(monitorResultRow);
            }

            sortedElementsByUsage.Sort((monitorResultRow1, monitorResultRow2) =>
                {
                    if (monitorResultRow2.TotalSecondsSpent == monitorResultRow1.TotalSecondsSpent)
                    {
                        return monitorResultRow1.Domain.CompareTo(monitorResultRow2.Domain);
                    }
                    return monitorResultRow2.TotalSecondsSpent.CompareTo(monitorResultRow1.TotalSecondsSpent);
                });

            // Filtering runs before the top cut, so excluded domains do not take places in the top
            // list.
            if (filterExcluded)
            {
                sortedElementsByUsage = MonitorExcludedController.Instance.FilterExcludedDomains(sortedElementsByUsage);
            }

            List<MonitorResultRow> sortedTakenElementsByUsage = new List<MonitorResultRow>();
            // With takeTopNumber 3, the third add makes counter 4 and the loop stops, so exactly 3
            // rows are kept. Zero or less keeps all rows.
            int counter = 1;
            if (takeTopNumber > 0)
            {
                foreach (var monitorResultRow in sortedElementsByUsage)
                {
                    sortedTakenElementsByUsage.Add(monitorResultRow);
                    counter++;

                    if (counter > takeTopNumber)
                    {
                        break;
                    }
                }
            }
            else
            {
                sortedTakenElementsByUsage = sortedElementsByUsage;
            }

            return sortedTakenElementsByUsage;
        }

        /// <summary>
        /// Keys each row by its level-0 name. An IP address or a host without a dot is its own
        /// level-0 name, and its row is stored at the top. Otherwise an existing key passes the row
        /// down at level 1, and for a new key a parent row with that name and the row's
        /// HourlyBillingRate is created and the row is pushed beneath it.
        /// </summary>
        public static void PushToHierarchyResultRow(Dictionary<string, MonitorResultRow> resultRows, MonitorResultRow resultRow)
        {
            bool isDomainIP;
            string topDomainName = DomainHelper.GetDomainNameOnLevel(resultRow.Domain, 0, out isDomainIP);
            if (resultRows.ContainsKey(topDomainName) && topDomainName != resultRow.Domain)
            {
                PushToHierarchyResultRow(resultRows[topDomainName], resultRow, 1);
            }
            else
            {
                if (topDomainName == resultRow.Domain)
                {
                    StoreResultRow(resultRows, null, resultRow);
                }
                else
                {
                    var parentResultRow = new MonitorResultRow(resultRow.HourlyBillingRate);
                    parentResultRow.Domain = topDomainName;
                    parentResultRow.Parent = null;

                    resultRows.Add(topDomainName, parentResultRow);

                    PushToHierarchyResultRow(parentResultRow, resultRow, 1);
                }
            }
        }

        public static void PushToHierarchyResultRow(MonitorResultRow parentResultRow, MonitorResultRow resultRow, int level)
        {
            bool isDomainIP;
            string topDomainName = DomainHelper.GetDomainNameOnLevel(resultRow.Domain, level, out isDomainIP);
            //we went over the domain levels, should not be useful, but don't break.
            if (topDomainName == null)
            {
                return;
            }

            // When the level name is the full domain, the row is attached (isDomainIP is only set
            // at level 0).
            if (topDomainName == resultRow.Domain)
            {
                if (isDomainIP == false)
                {
                    StoreResultRow(parentResultRow.SubDomains, parentResultRow, resultRow); //push it
                }
            }
            else
            {
                if (parentResultRow.SubDomains.ContainsKey(topDomainName))
                {
                    PushToHierarchyResultRow(parentResultRow.SubDomains[topDomainName], resultRow, level + 1); // go down the hierarchy
                }
                else //we need to create it if it doesn't exist
                {
                    var subMonitorResultRow = new MonitorResultRow(resultRow.HourlyBillingRate);
                    subMonitorResultRow.Domain = topDomainName;
                    subMonitorResultRow.Parent = parentResultRow;
                    parentResultRow.SubDomains.Add(topDomainName, subMonitorResultRow);

                    PushToHierarchyResultRow(subMonitorResultRow, resultRow, level + 1); // go down the hierarchy
                }
            }
        }

        /// <summary>
        /// Stores the row under its Domain. A level row of that name, made earlier for one of its
        /// subdomains, gives way to it, and the row keeps that level row's subdomains, seconds and
        /// days.
        /// </summary>
        static void StoreResultRow(Dictionary<string, MonitorResultRow> resultRows, MonitorResultRow parentResultRow, MonitorResultRow resultRow)
        {
            MonitorResultRow levelResultRow;
            if (resultRows.TryGetValue(resultRow.Domain, out levelResultRow))
            {
                resultRow.SubDomains = levelResultRow.SubDomains;
                foreach (var subResultRow in resultRow.SubDomains.Values)
                {
                    subResultRow.Parent = resultRow;
                }
                // Added before the parent is set, because the parent holds these already.
                resultRow.AddTotalSecondsSpent(levelResultRow.TotalSecondsSpent);
                resultRow.TotalDaysCounted = levelResultRow.TotalDaysCounted;
            }
            resultRow.Parent = parentResultRow;
            resultRows[resultRow.Domain] = resultRow;
        }
    }
}
