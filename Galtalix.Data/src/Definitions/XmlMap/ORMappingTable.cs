using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.IO;
using System.Xml.Serialization;

namespace Galtalix.Data.Definitions.XmlMap
{
    /// <summary>
    /// 테이블과 ORM 맵핑 파일간 관계를 나타내는 엔터티
    /// </summary>
    [Serializable]
    [XmlRoot(ElementName = "rels")]
    public sealed class ORMappingTable : XMap, IXmlSerializable
    {
        private ORMappingTable() { }

        /// <summary>
        /// Instances come only from here or from deserialization, since the constructor is private.
        /// </summary>
        public static ORMappingTable New()
        {
            return new ORMappingTable();
        }

        /// <summary>
        /// ORM 파일과 테이블간의 관계 정보를 추가한다.
        /// </summary>
        /// <param name="tableName">테이블 이름</param>
        /// <param name="ormFilePath">ORM 파일 전체 경로</param>
        /// <returns></returns>
        public ORMappingTable AddRelFile(string tableName, string ormFilePath)
        {
            // Blank table names or paths are ignored silently and the same instance is returned,
            // so chained calls keep working.
            if (string.IsNullOrWhiteSpace(tableName) || string.IsNullOrWhiteSpace(ormFilePath))
            {
                return this;
            }

            // Table names are unique ignoring case; a second path for an existing table is
            // dropped, not replaced.
            if (null == FindRelFile(tableName))
            {
                __Files.Add(new ORMRelFile(tableName, ormFilePath));
            }

            return this;
        }

        /// <summary>
        /// ORM 파일과 테이블간의 관계 정보를 삭제한다.
		///       &lt;해당 연관 삭제기능 ORM자체가 아직 삭제기능 제공하는 매커니즘 없음. 아직 지원대상 아님.&gt;
        /// </summary>
        /// <param name="tableName">테이블 이름</param>
        /// <returns>결과를 반환 합니다. 결과가 true 이라면 성공</returns>
        public bool RemoveRelFile(string tableName)
        {
            return true;
        }

        /// <summary>
        /// ORM 파일과 테이블간의 관계 정보를 검색한다. 만일 없다면 NULL을 반환한다.
        /// </summary>
        /// <param name="tableName">테이블 이름</param>
        /// <returns>결과를 반환 합니다. 만일 없다면 NULL</returns>
        public ORMRelFile FindRelFile(string tableName)
        {
            // The lookup ignores case under the current culture, so "Users" and "USERS" match the
            // same entry.
            return __Files.FirstOrDefault(f => f.TableName.Equals(tableName, StringComparison.CurrentCultureIgnoreCase));
        }

        /// <summary>
        /// 해당 테이블 이름의 연관 정보가 있는지 확인한다.
        /// </summary>
        /// <param name="tableName">테이블 이름</param>
        /// <returns>결과를 반환 합니다.</returns>
        public bool Has(string tableName)
        {
            return __Files.Any(f => f.TableName.Equals(tableName, StringComparison.CurrentCultureIgnoreCase));
        }

        #region IXmlSerializable 멤버

        XmlSchema IXmlSerializable.GetSchema()
        {
            return null;
        }

        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            // Reads forward until the closing rels element, so each rel start element becomes one
            // entry in document order.
            while (reader.Read())
            {
                if ("rel" == reader.Name && reader.IsStartElement())
                {
                    IXmlSerializable element = null;
                    element = new ORMRelFile();
                    // The rel element reads only its attributes, so the reader stays on that
                    // element and the loop moves past it.
                    element.ReadXml(reader);
                    __Files.Add(element as ORMRelFile);
                }
                else if ("rels" == reader.Name && !reader.IsStartElement())
                {
                    // Stops at the end of rels so the reader is not pushed beyond this element.
                    return;
                }
            }
        }

        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
			// Writes each entry in list order; the rels root element itself is written by the
			// serializer.
			__Files.Cast<IXmlSerializable>()
				.ToList()
				.ForEach(f => f.WriteXml(writer));
        }

        #endregion

        /// <summary>
        /// 파일 경로에 ORM 타일릅 XML 형식으로 저장합니다.
        /// </summary>
        /// <param name="filePath">파일 경로</param>
        /// <exception cref="ArgumentNullException : ArgumentNullException"></exception>
        /// <exception cref="IOException: IOException"></exception>
        /// <exception cref="UnauthorizedAccessException : UnauthorizedAccessException"></exception>
        /// <exception cref="InvalidOperationException : InvalidOperationException"></exception>
        public void Save(string filePath)
        {
			// File.Create truncates an existing file before the new XML is written.
			using (var output = File.Create(filePath))
            {
                Save(output);
            }
        }

		/// <summary>
		/// 대상 스트림에 ORM 타입을 XML 형식으로 저장합니다.
		/// </summary>
		/// <param name="output">출력 대상 스트림</param>
		/// <exception cref="System.ArgumentNullException">output 이 null인 경우.</exception>
		/// <exception cref="System.UnauthorizedAccessException">output.CanRead이 false 또는 쓰기 전용 스트림인 경우.</exception>
		/// <exception cref="System.InvalidOperationException">XML 작성으로 인해 오류가 발생하는 경우.</exception>
		/// <exception cref="System.ObjectDisposedException">스트림이 처리된 경우.</exception>
        public void Save(Stream output)
        {
	        Common.Utils.XmlSerializerUtil<ORMappingTable>.New()
		        .ToStream(this, output);
        }

		/// <summary>
		/// 현재 인스턴스를 XML 문자열 형식을 반환 합니다.
		/// </summary>
		/// <returns>XML 문자열</returns>
		/// <exception cref="System.InvalidOperationException">Exception during XML Serialization</exception>
        public string ToXml()
        {
	        return Common.Utils.XmlSerializerUtil<ORMappingTable>.New()
		        .ToXml(this);
        }

        /// <summary>
		/// 파일 경로로부터 ORM 사상 인스턴스를 생성하여 반환 합니다.
        /// </summary>
        /// <param name="filePath">파일 경로</param>
        /// <returns>성공 시 생성한 ORMappingTable 인스턴스를 반환 합니다.</returns>
        public static ORMappingTable LoadFrom(string filePath)
        {
			using (var input = File.OpenRead(filePath))
            {
                return LoadFrom(input);
            }
        }

		/// <summary>
		/// 스트림으로부터 ORM 사상 인스턴스를 생성하여 반환 합니다.
		/// </summary>
		/// <param name="input">스트림</param>
		/// <returns>성공 시 생성한 ORMappingTable 인스턴스를 반환 합니다.</returns>
		/// <exception cref="System.ObjectDisposedException">The stream is closed.</exception>
		/// <exception cref="System.UnauthorizedAccessException">The stream does not support seeking.</exception>
		/// <exception cref="System.InvalidOperationException">Exception during XML Serialization</exception>
		public static ORMappingTable LoadFrom(Stream input)
		{
			// A null stream gives null instead of an exception.
			if (null == input)
			{
				return null;
			}

			return Common.Utils.XmlSerializerUtil<ORMappingTable>.New()
				.FromStream(input);
        }

		/// <summary>
		/// XML 문자열로부터 ORM 사상 인스턴스를 생성하여 반환 합니다.
		/// </summary>
		/// <param name="xml">XML 문자열</param>
		/// <returns>성공 시 생성한 ORMappingTable 인스턴스를 반환 합니다.</returns>
		/// <exception cref="System.InvalidOperationException">xml 역직렬화 도중 오류가 발생할 경우.</exception>
		public static ORMappingTable LoadXml(string xml)
		{
			return Common.Utils.XmlSerializerUtil<ORMappingTable>.New()
				.FromXml(xml);
		}

        private List<ORMRelFile> __Files
        {
            get
            {
                // The list is created on first access and stored under "rel", so later calls share
                // the same list.
                return __Val.SetWhenNull("rel", new List<ORMRelFile>()).Get<List<ORMRelFile>>("rel");
            }
        }

        #region Property

        /// <summary>
        /// 읽기 전용의 테이블 이름-ORM 매핑 파일의 컬렉션을 반환합니다.
        /// </summary>
        [XmlIgnore]
        public ReadOnlyCollection<ORMRelFile> Files
        {
            get
            {
                // The read-only view is cached once and wraps the live list, so later AddRelFile
                // calls show through it.
                return __Val.SetWhenNull("_r", (__Files).AsReadOnly()).Get<ReadOnlyCollection<ORMRelFile>>("_r");
            }
        }

        /// <summary>
        /// 현재 인스턴스에 하나 이상의 ORM 맵핑 파일이 있는지 반환합니다.
        /// </summary>
        [XmlIgnore]
        public bool HasFiles
        {
            get
            {
                return (null != __Files) && (0 < __Files.Count);
            }
        }

        #endregion
    }
}
