// Stand-in for the DTM framework that the frame application supplies: uDTM.DataTypes.
namespace uDTM.DataTypes
{
    /// <summary>
    /// State of the DTM's state machine.
    /// </summary>
    public enum DTMState
    {
        InitialCreation,
        NotActive,
        Active,
        ActiveInvalid,
        Error,
        ErrorInfo,
        Passive,
        Connected
    }

    /// <summary>
    /// Health that a device reports.
    /// </summary>
    public enum DeviceHealthStatus
    {
        Good,
        Failure,
        FunctionCheck,
        OutofSpecification,
        MaintenanceRequired,
        Intermediate
    }

    /// <summary>
    /// Names of the states of the DTM's data set.
    /// </summary>
    public static class DtmDataState
    {
        /// <summary>
        /// All data of the device is loaded into the data set.
        /// </summary>
        public const string AllDataLoaded = "allDataLoaded";
    }
}
