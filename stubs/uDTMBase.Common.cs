// Stand-in for the DTM framework that the frame application supplies: uDTMBase.Common.
namespace uDTMBase.Common
{
    using System;
    using uDTM.DataTypes;

    /// <summary>
    /// What the frame tells the DTM about itself and its state.
    /// </summary>
    public class DtmInfo
    {
        public string Name { get; set; }

        public string VendorName { get; set; }

        public string Descriptor { get; set; }

        public string AppDataPath { get; set; }

        public string Version { get; set; }

        public DateTime Date { get; set; }

        public DTMState StateMachine { get; set; }

        public string DtmDataState { get; set; }

        public UserInfo UserInfo { get; set; }
    }

    /// <summary>
    /// The user that works with the frame.
    /// </summary>
    public class UserInfo
    {
        public FdtUserInformation FDTUserInformation { get; set; }
    }

    /// <summary>
    /// The user as FDT describes it.
    /// </summary>
    public class FdtUserInformation
    {
        /// <summary>
        /// Gets or sets the FDT user level, such as "operator" or "planningEngineer".
        /// </summary>
        public string UserLevel { get; set; }
    }
}
