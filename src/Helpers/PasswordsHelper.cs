/*
 * Checks new passwords against a minimum-length rule and maps the result to a display message. It
 * also derives a month-dependent fail-safe admin password from a hardware id by turning each
 * character into a number and hashing the combined digits into hex.
 */
using System;
using System.Text; 

namespace GoldLimiterShared.Helpers
{
    public static class PasswordsHelper
    {
        #region Constants
            public const int MinPasswordLength = 4;
        #endregion

        /// <summary>
        /// Check passwords policy for password inserted
        /// </summary>
        /// <param name="password">Password to check</param>
        /// <returns>Ok if password can be used, otherwise the reason why it cannot (empty, or shorter than MinPasswordLength)</returns>
        public static PasswordPolicyInfo CheckPasswordPolicy(string password)
        {
            // Whitespace-only input counts as empty, but the length check uses the untrimmed
            // length, so "  ab" (4 chars) passes.
            PasswordPolicyInfo passwordPolicyInfo = PasswordPolicyInfo.Ok;
            // Check if password is empty string
            if (password.Trim() == string.Empty)
            {
                passwordPolicyInfo = PasswordPolicyInfo.PasswordEmpty;
            }
            // Check for password length
            else if (password.Length < MinPasswordLength)
            {
                passwordPolicyInfo = PasswordPolicyInfo.PasswordShort;
            }
            return passwordPolicyInfo;
        }

        /// <summary>
        /// Compares against the current month's value and trims only the entered password, so a
        /// password from another month fails.
        /// </summary>
        internal static bool CheckFailSafeAdminPasswords(string hardwareId, string password)
        {
            var failSafePass = GetFailSafePassword(hardwareId);
            if (failSafePass == password.Trim())
            {
                return true;
            }
            return false;
        }

        internal static string GetFailSafePassword(string hardwareId, int month)
        {
            string temp = string.Empty; 
            // Bitwise complement gives -(month+1), e.g. month 3 becomes -4.
            int multiply = ~month;

            foreach (char ch in hardwareId)
            {
                // Each character adds its decimal product with no separator, e.g. 'A' (65) gives
                // ~65 = -66, times -4 = 264, appending "264".
                temp += ~ch*multiply;
            } 

            string failSafePass = EncodePassword(temp);
            return failSafePass;
        }

        public static string GetFailSafePassword(string hardwareId)
        {
            return GetFailSafePassword(hardwareId, DateTime.Now.Month);
        }

        public static string EncodePassword(string password)
        {
            System.Security.Cryptography.MD5 md5Hash = new System.Security.Cryptography.MD5CryptoServiceProvider();
            // The input holds only digits and minus signs, so the system code page gives the same
            // bytes.
            byte[] encrBytes = System.Text.Encoding.Default.GetBytes(password);
            byte[] result = md5Hash.ComputeHash(encrBytes);
            string encPasStr = BitConverter.ToString(result);
            // Drops the hyphens from BitConverter output, leaving 32 uppercase hex characters.
            encPasStr = encPasStr.Replace("-", "");
            return encPasStr;
        }

        /// <summary>
        /// Gets information about passport policy check
        /// </summary>
        /// <returns></returns>
        public static string GetPasswordPolicyInfoString(PasswordPolicyInfo passwordPolicyInfo)
        {
            // Return messages for password policy info
            switch (passwordPolicyInfo)
            {
                case PasswordPolicyInfo.Ok:
                    return Strings.PasswordPolicyInfoOk;
                case PasswordPolicyInfo.PasswordEmpty:
                    return Strings.PasswordPolicyInfoEmpty;
                case PasswordPolicyInfo.PasswordShort:
                    return string.Format(Strings.PasswordPolicyInfoShort, PasswordsHelper.MinPasswordLength);
                // Any other value falls back to the empty-password message.
                default:
                    return Strings.PasswordPolicyInfoEmpty;
            }
        }
    }
}
