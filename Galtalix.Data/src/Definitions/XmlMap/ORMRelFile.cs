using System;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Galtalix.Data.Definitions.XmlMap
{
    /// <summary>
    /// ORM 맵핑 파일의 설정 정보
    /// </summary>
    [Serializable]
    [XmlType(TypeName = "rel", Namespace = "http://schemas.example/data/xml_map")]
    public sealed class ORMRelFile : XMap, IXmlSerializable
    {
        /// <summary>
        /// 기본 생성자. 내부에서만 사용하는 용도.
        /// </summary>
        public ORMRelFile() { }

        /// <summary>
        /// 생성자. 테이블 이름과 매핑 파일의 전체 경로로 초기화를 진행한다.
        /// </summary>
        /// <param name="table">테이블 이름</param>
        /// <param name="ormFilePath">매핑 파일의 전체 경로</param>
        public ORMRelFile(string table, string ormFilePath)
        {
            // Values are stored under the same keys that WriteXml emits and ReadXml reads back, so
            // attribute names and keys must stay in step.
            __Val.Set("file_path",ormFilePath)
                .Set("table_name",table);
        }

        #region IXmlSerializable 멤버

        XmlSchema IXmlSerializable.GetSchema()
        {
            return null;
        }

        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            for (int i = 0; i < reader.AttributeCount; i++)
            {
                // Every attribute is copied by its own name, so unknown attributes are stored too
                // and only file_path and table_name are read back.
                reader.MoveToAttribute(i);
                __Val.Set(reader.Name, reader.Value);
            }
        }

        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("rel");
            writer.WriteAttributeString("file_path", FilePath);
            writer.WriteAttributeString("table_name", TableName);
            writer.WriteEndElement();
        }

        #endregion

        /// <summary>
        /// 현재 인스턴스와 지정된 개체가 같은 형식이고 속성들이 일치하는지를 나타내는 값을 반환합니다.
        /// </summary>
        /// <param name="obj">ORMRelFile 인스턴스</param>
        /// <returns>현재 인스턴스와 지정된 개체가 같은 형식이고 속성들이 일치하는지를 나타내는 값</returns>
        public override bool Equals(object obj)
        {
            if (null == obj)
            {
                return false;
            }

            if (this == obj)
            {
                return true;
            }

            var v = obj as ORMRelFile;
            if (null == v)
            {
                return false;
            }

            // Paths and table names compare case-sensitively here, unlike FindRelFile on the
            // table.
            return v.FilePath.Equals(FilePath) && v.TableName.Equals(TableName);
        }

        public override int GetHashCode()
        {
            // Uses the same two values as Equals, so equal entries hash the same.
            return TableName.GetHashCode() ^ FilePath.GetHashCode();
        }

        public void ChangeFilePath(string changedFilePath)
        {
            // A path to a file that does not exist is ignored and the old path is kept.
            if (!File.Exists(changedFilePath))
            {
                return;
            }

            __Val.Set("file_path", changedFilePath);
        }

        /// <summary>
        /// 설정 정보를 반환합니다.
        /// </summary>
        public ORMapping Mapping
        {
            get
            {
                if (!HasFilePath)
                {
                    return null;
                }

                // Each access loads the mapping file again; nothing is cached here.
                return ORMapping.LoadFrom(this.FilePath);
            }
        }

        /// <summary>
        /// ORM 맵핑 파일의 전체 경로를 반환합니다.
        /// </summary>
        public string FilePath
        {
            get
            {
                return __Val.Get<string>("file_path", string.Empty);
            }
        }

        public bool HasFilePath
        {
            get
            {
                // A path is counted only when the file exists at the moment of the call.
                return !string.IsNullOrWhiteSpace(FilePath) && File.Exists(FilePath);
            }
        }

        /// <summary>
        /// 테이블의 이름을 반환합니다.
        /// </summary>
        public string TableName
        {
            get
            {
                return __Val.Get<string>("table_name", string.Empty);
            }
        }
    }
}
