// Stand-in for the DTM framework that the frame application supplies: uDTM.Core2.
namespace uDTM.Core2
{
    using uFdiDtm.Common;
    using uFdiDtm.Common.Utility;

    /// <summary>
    /// Connection of a DTM user interface to its DTM.
    /// </summary>
    public interface IUDtmUIConnector2
    {
        /// <summary>
        /// Gets the XML of the package instance that the DTM belongs to.
        /// </summary>
        string GetPackageInstanceInfo();
    }

    /// <summary>
    /// Connector that serves the XML of the package it was made with.
    /// </summary>
    public class UDtmUIConnector : IUDtmUIConnector2
    {
        /// <summary>
        /// Stores the package this connector serves.
        /// </summary>
        private readonly PackageInfo _PackageInfo;

        /// <summary>
        /// Initializes a new instance of the UDtmUIConnector class.
        /// </summary>
        public UDtmUIConnector(PackageInfo packageInfo)
        {
            this._PackageInfo = packageInfo;
        }

        /// <summary>
        /// Gets the XML of the package instance.
        /// </summary>
        public string GetPackageInstanceInfo()
        {
            return DataContractSerializer<PackageInfo>.Serialize(this._PackageInfo);
        }
    }
}
