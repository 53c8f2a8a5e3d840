using Catalog.Manager;
using Catalog.Map.Model;

namespace Catalogue.Repository
{
    /// <summary>
    /// One row of the update information window, from an installed version or from a map in an
    /// update package.
    /// </summary>
    public class UpdateInfo
    {
        public string Category { get; set; }
        public string Edition { get; set; }
        public string Version { get; set; }
        public string State { get; set; }
        public string DateStamp { get; set; }
        public string SchemaVersion { get; set; }

        public UpdateInfo(MapObject obj)
        {
            State = obj.Metadata.State.ToString();
            Category = obj.Metadata.Category;
            DateStamp = obj.Metadata.DateStamp;
            Edition = obj.Metadata.Edition;
            Version = obj.Metadata.Version.ToString();
            SchemaVersion = obj.Metadata.SchemaVersion;
        }

        /// <summary>
        /// Fills only DateStamp, Category and Version; Edition, State and SchemaVersion stay null.
        /// </summary>
        public UpdateInfo(VersionInfo info)
        {
            DateStamp = info.DateStamp;
            Category = info.Name;
            Version = info.Version;
        }
    }
}
