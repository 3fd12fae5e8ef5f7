namespace GoldLimiterShared.Helpers
{
    /// <summary>
    /// Class loads and saves local program settings, which refer to current PC and not for all domain.
    /// Local settings category example:
    /// => AdminCurrentlyLoggedIn - value TRUE - admin can make administrative operations. FALSE - admin need to
    /// login at first
    /// </summary>
    public class LocalSettingsHelper
    {
        #region ** True Singleton
            private LocalSettingsHelper()
            { }
        #endregion
        /// <summary>
        /// If admin is currently logged into program
        /// This will be set to TRUE only if admin really logs in true UI logon form.
        /// This variable will be false in all situations, when someone tries nontrue
        /// program, for instance if admin runs program trough "Remote Administrator"
        /// or "Start menu" with parameter " -admin"
        /// True value can only be set in program, not on some remote 
        /// station
        /// </summary>
        private static bool m_loggedIn = false;
        /// <summary>
        /// Checks if admin is currently logged into program
        /// </summary>
        /// <returns>true if admin is logged in, false otherwise</returns>
        public static bool AdminCurrentlyLoggedIn()
        {
            return m_loggedIn;
        }
        /// <summary>
        /// Sets if admin is currently logged into program
        /// </summary>
        /// <param name="loggedIn">true if admin is logged in, false otherwise</param>
        public static void AdminCurrentlyLoggedIn(bool loggedIn)
        {
            m_loggedIn = loggedIn;
        }
    }
}
