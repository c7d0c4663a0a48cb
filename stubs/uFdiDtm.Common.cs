// Stand-in for the DTM framework that the frame application supplies: uFdiDtm.Common.
namespace uFdiDtm.Common
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Licence under which a package instance runs.
    /// </summary>
    public enum LicenseType
    {
        Trial
    }

    /// <summary>
    /// A package and its installed instance.
    /// </summary>
    [DataContract]
    public class PackageInfo
    {
        [DataMember]
        public CatalogItem CatalogItem { get; set; }

        [DataMember]
        public InstanceInfo InstanceInfo { get; set; }
    }

    /// <summary>
    /// The package's entry in the catalog.
    /// </summary>
    [DataContract]
    public class CatalogItem
    {
        [DataMember]
        public string PackageId { get; set; }
    }

    /// <summary>
    /// The installed instance of a package.
    /// </summary>
    [DataContract]
    public class InstanceInfo
    {
        [DataMember]
        public LicenseType LicenseType { get; set; }
    }
}
