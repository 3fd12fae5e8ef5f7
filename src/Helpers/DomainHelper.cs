using System;
using System.Collections.Generic;

namespace GoldLimiterShared.Helpers
{
    /// <summary>
    /// Class contains helper methods for domains
    /// </summary>
    public static class DomainHelper
    {

        /// <summary>
        /// Fix subdomain that has dot inside
        /// </summary>
        /// <param name="subDomains">Array of subdomains</param>
        /// <returns></returns>
        private static string[] FixSubDomains(string[] subDomains)
        {
            List<string> tempSubdomains = new List<string>();
            for (int i = 0; i < subDomains.Length; i++)
            {
                // Check only last 2
                int secondFromEndLevel = subDomains.Length - 2;
                if (i < secondFromEndLevel)
                {
                    // No need to check past 2 levels
                    // just add them
                    tempSubdomains.Add(subDomains[i]);
                }
                else
                {
                    // We are already checking it - rather than checkin if(i ==...)
                    if (subDomains[i] == "co" && i + 1 < subDomains.Length)
                    {
                        string temp = string.Format("{0}.{1}", subDomains[i], subDomains[i + 1]);
                        tempSubdomains.Add(temp);
                        break;
                    }
                    else
                    {
                        tempSubdomains.Add(subDomains[i]);
                    }
                }
            }
            return tempSubdomains.ToArray();
        }

        /// <summary>
        /// Extracts a domain name on defined level
        /// </summary>
        /// <param name="domain"></param>
        /// <param name="level"></param>
        /// <returns></returns>
        public static string GetDomainNameOnLevel(string domain, int level, out bool isDomainIP)
        {
            string[] subDomains = domain.Split(new char[]{'.'});
            subDomains = FixSubDomains(subDomains);
            isDomainIP = false;
            if (subDomains.Length - 1 - level < 0)
            {
                if (level == 0 && domain.Contains(".") == false)
                {
                    return domain;
                }

                return null;
            }
            string result = string.Empty;
            for (int i = subDomains.Length - 1 - level; i < subDomains.Length; i++)
            {
                result += subDomains[i] + ".";
            }
            result = result.TrimEnd(new char[]{'.'});
            // Check if this is IP adress
            if (level == 0)
            {
                double d;
                bool isIP = double.TryParse(result, out d);
                if (isIP)
                {
                    isDomainIP = true;
                    return domain;
                }
            }
            return result;
        }
    }
}
