/*
 * Carries one record's category, edition, version, state, date stamp and schema version as
 * strings. One of three constructors fills it, from a tab-separated line, from a map object's
 * metadata or from a VersionInfo.
 */
using Catalog.Map.Model;

namespace UpdateWizard.Repository
{
    /// <summary>
    /// Version Notice, Version Compare 에서 사용 할 UpdateWizard.Manager.VersionInfo 참조
    /// </summary>
    public class UpdateInfo
    {
        public string Category { get; set; }
        public string Edition { get; set; }
        public string Version { get; set; }
        public string State { get; set; }
        public string DateStamp { get; set; }
        public string SchemaVersion { get; set; }

        public UpdateInfo(string str)
        {
            // The line must hold at least six tab fields in this order, or indexing throws
            // IndexOutOfRangeException; extra fields are ignored.
            Category = str.Split('\t')[0];
            Edition = str.Split('\t')[1];
            Version = str.Split('\t')[2];
            State = str.Split('\t')[3];
            DateStamp = str.Split('\t')[4];
            SchemaVersion = str.Split('\t')[5];
        }

        public UpdateInfo(MapObject obj)
        {
            State = obj.Metadata.State.ToString();
            Category = obj.Metadata.Category;       // cell_id;
            DateStamp = obj.Metadata.DateStamp;
            Edition = obj.Metadata.Edition;
            Version = obj.Metadata.Version.ToString();
            SchemaVersion = obj.Metadata.SchemaVersion;
        }

        public UpdateInfo(UpdateWizard.Manager.VersionInfo info)
        {
            // Only three fields are copied, so Edition, State and SchemaVersion stay null and
            // consumers must tolerate nulls.
            DateStamp = info.DateStamp;
            Category = info.Name;
            Version = info.Version;
        }
    }
}
