/*
 * Holds the name, company and email a user enters when activating, plus two flags. The constructor
 * starts the strings empty rather than null and the flags false. CopyTo writes every property onto
 * another instance, overwriting all five.
 */
using System;
using GoldLimiterShared.Helpers;

namespace GoldLimiterShared.Models.MonitorSettings
{
    [Serializable()]
    public class ActivationModel
    {
        public string FullName { get; set; }
        public string CompanyName { get; set; }
        public string Email { get; set; }
        public bool DontShowAgain { get; set; }
        public bool Registered { get; set; }

        public ActivationModel()
        {
            FullName = string.Empty;
            CompanyName = string.Empty;
            Email = string.Empty;
            DontShowAgain = false;
            Registered = false;
        }

        public void CopyTo(ActivationModel model)
        {
            model.FullName = FullName;
            model.CompanyName = CompanyName;
            model.Email = Email;
            model.DontShowAgain = DontShowAgain;
            model.Registered = Registered;
        }
    }
}
