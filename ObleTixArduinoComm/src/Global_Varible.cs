namespace ObleTix.ArduinoComm
{
    #region Summarize all global variables.
    /// <summary>
    /// This class is used to summarize all global variables.
    /// </summary>
    public static class Global_Varible
    {
        #region Static Properties and Fields

        /// <summary>
        /// Shared across all devices and threads. SetDevice always resets it to false when a new
        /// device is created.
        /// </summary>
        public static bool StopFlagBoolean = false;



        #endregion Static Properties and Fields
    }
    #endregion  Summarize all global variables.
}
