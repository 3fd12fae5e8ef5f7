/*
 * Formats amounts as currency for a region given by its three-letter ISO code and fills a ComboBox
 * with every region the system knows. On first use it scans installed cultures into static
 * dictionaries kept for the life of the process, mapping region codes to RegionInfo and each
 * RegionInfo to the culture that produced it. GetCurrencyText goes through both to choose a
 * culture's currency format, and FillComboBox binds rows whose values are the same codes, so a
 * picked value can be passed straight back.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Globalization;

namespace GoldLimiterShared.Helpers
{
    /// <summary>
    /// Helper data structure that can be combined with data bindings
    /// </summary>
    public class CurrencyRow
    {
        /// <summary>
        /// The member item that can be bound, which is the country name
        /// </summary>
        public String DisplayName { get; set; }

        /// <summary>
        /// The value member, which can be used to identify a specific country, via three letter ISO name
        /// </summary>
        public String ThreeLetterISOCulture { get; set; }
    }

    /// <summary>
    /// Helper functions for dealing with displatying currency
    /// </summary>
    public static class CurrencyHelper
    {
        /// <summary>
        /// Cached cultures, bound to Three letter ISO names
        /// </summary>
        static Dictionary<String, CultureInfo> m_cultures = null;

        /// <summary>
        /// Cached regions, bound to Three letter ISO names
        /// </summary>
        static Dictionary<String, RegionInfo> m_regions = null;

        /// <summary>
        /// Bind between cultures and regions (this is one to one, so the dictionary is enough)
        /// </summary>
        static Dictionary<RegionInfo, CultureInfo> m_bindRegionToCulture = null;

        /// <summary>
        /// Get the currency text for a given amount, and a Three letter ISO region (i.e. United States is USA)
        /// </summary>
        public static String GetCurrencyText(float ammount, String threeLetterISORegion)
        {
            // Filled on first need and then kept; m_bindRegionToCulture is built together with
            // m_regions, so this check covers both.
            if (m_cultures == null)
            {
                PopulateCultures();
            }
            if (m_regions == null)
            {
                PopulateRegions();
            }

            // Codes match exactly, case included; an unknown code gives an empty string rather
            // than an exception.
            if (m_regions.ContainsKey(threeLetterISORegion))
            {
                CultureInfo culture = m_bindRegionToCulture[m_regions[threeLetterISORegion]];
                // Uses the currency symbol, decimals and separators of the one culture bound to
                // the region: under en-US conventions 1234.5 renders as $1,234.50.
                return ammount.ToString("C", culture);
            }
            else
            {
                return String.Empty;
            }
        }

        /// <summary>
        /// Fill a combobox control, ready for binding to data rows
        /// </summary>
        public static void FillComboBox(ComboBox comboBox)
        {
            if (m_cultures == null)
            {
                PopulateCultures();
            }
            if (m_regions == null)
            {
                PopulateRegions();
            }

            List<CurrencyRow> rows = new List<CurrencyRow>();
            // Rows follow dictionary enumeration order, not sorted by name.
            foreach (RegionInfo info in m_regions.Values)
            {
                CurrencyRow row = new CurrencyRow();
                row.DisplayName = info.DisplayName;
                row.ThreeLetterISOCulture = info.ThreeLetterISORegionName;
                rows.Add(row);
            }

            // ThreeLetterISOCulture holds the region code, the same key GetCurrencyText expects.
            comboBox.DataSource = rows;
            comboBox.DisplayMember = "DisplayName";
            comboBox.ValueMember = "ThreeLetterISOCulture";

            // Preselects the machine's current region by matching its code against the bound
            // values.
            comboBox.SelectedValue = GetCurrentRegionISO();
        }

        /// <summary>
        /// Private helper function to scan installed regions and populate a dictionary
        /// </summary>
        static void PopulateRegions()
        {
            m_regions = new Dictionary<string, RegionInfo>();
            m_bindRegionToCulture = new Dictionary<RegionInfo, CultureInfo>();

            // AllCultures includes neutral and invariant cultures, for which RegionInfo cannot be
            // built; the constructor throws and the empty catch skips them.
            foreach (CultureInfo culture in CultureInfo.GetCultures(CultureTypes.AllCultures))
            {
                try
                {
                    RegionInfo region = new RegionInfo(culture.LCID);
                    // Several cultures can share a region; only the first found is kept, so it
                    // alone decides that region's currency format.
                    if (!m_regions.ContainsKey(region.ThreeLetterISORegionName))
                    {
                        m_regions.Add(region.ThreeLetterISORegionName, region);
                        m_bindRegionToCulture.Add(region, culture);
                    }
                }
                catch
                {
                }
            }

        }

        /// <summary>
        /// Private helper function to scan installed cultures and populate a dictionary
        /// </summary>
        static void PopulateCultures()
        {
            m_cultures = new Dictionary<String, CultureInfo>();

            foreach (CultureInfo culture in CultureInfo.GetCultures(CultureTypes.AllCultures))
            {
                // The first culture met for each three-letter language name wins.
                if (!m_cultures.ContainsKey(culture.ThreeLetterISOLanguageName))
                {
                    m_cultures.Add(culture.ThreeLetterISOLanguageName, culture);
                }
            }
        }

        /// <summary>
        /// A public helper function to quickly get the current region name
        /// </summary>
        public static String GetCurrentRegionISO()
        {
            return RegionInfo.CurrentRegion.ThreeLetterISORegionName;
        }
    }
}
