using System;
using GoldLimiterShared.Helpers;

namespace GoldLimiterShared.Models.MonitorSettings
{
    [Serializable]
    /// <summary>
    /// Class contains the program settings for executing application
    /// </summary>
    public class ProgramSettings
    {
        #region Public properties

            /// <summary>
            /// For first run: true, for other runs: false 
            /// </summary>
            public bool FirstRun { get; set; }

            /// <summary>
            /// Activation model used to fill the need for free activations
            /// </summary>
            public ActivationModel FreeActivationSettings { get; set; }

        #endregion

        /// <summary>
        /// Ctor - get default values
        /// </summary>
        public ProgramSettings()
        {
            FirstRun = true;
            FreeActivationSettings = new ActivationModel();
        }
    }
}
