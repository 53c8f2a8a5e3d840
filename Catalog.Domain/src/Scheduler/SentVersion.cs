using System;
using System.Linq.Expressions;
using Catalog.Core;
using Feather.Core.Data;

namespace Catalog.Domain.Scheduler
{
#if NET40
  [Serializable]
  [System.Xml.Serialization.XmlType(Namespace = "http://catalog.example/2017/05/domain")]
#endif
  [Galtalix.Data.Definitions.TableMapper("TB_INFO_SENT_VERSION", Schema = "SCH", MapTo = typeof(SentVersion))]
  public sealed class SentVersion : NotifierObject, IVersionData, ICloneable
  {
    public SentVersion()
    {
    }
    internal SentVersion(CoreObject obj) : base(obj)
    {
    }

    public override string ToString() => $"{this.Type} | {this.Subtype} | {this.Version}";
    /// <summary>
    /// TYPE
    /// </summary>
    [Galtalix.Data.Definitions.ColumnDefinition("TYPE", PrimaryKey = true, Ordinal = 2, MaxSize = 7)]

    public string Type
    {
      get { return this.Storage.SetWhenNull("TYPE", string.Empty).Get<string>("TYPE"); }
      set { this.SetValue<SentVersion>("TYPE", value, o => o.Type); }
    }
    /// <summary>
    /// S_TYPE
    /// </summary>
    [Galtalix.Data.Definitions.ColumnDefinition("S_TYPE", PrimaryKey = true, Ordinal = 3, MaxSize = 7)]

    public string Subtype
    {
      get { return this.Storage.SetWhenNull("S_TYPE", string.Empty).Get<string>("S_TYPE"); }
      set { this.SetValue<SentVersion>("S_TYPE", value, o => o.Subtype); }
    }

    /// <summary>
    /// Customer Code
    /// </summary>
    [Galtalix.Data.Definitions.ColumnDefinition("CUST_CD", PrimaryKey = true, MaxSize = 15)]
    public string CustCode
    {
      get { return this.Storage.SetWhenNull("CUST_CD", string.Empty).Get<string>("CUST_CD"); }
      set { this.SetValue<SentVersion>("CUST_CD", value, o => o.CustCode); }
    }

    /// <summary>
    /// Version
    /// </summary>
    [Galtalix.Data.Definitions.ColumnDefinition("VERSION", Ordinal = 5)]
    public int Version
    {
      get { return this.Storage.SetWhenNull("VERSION", 0).Get<int>("VERSION"); }
      set { this.SetValue<SentVersion>("VERSION", value, o => o.Version); }
    }


    string IVersionData.Code => this.Type;
    int IVersionData.Version { get => this.Version; set => this.Version = value; }
    /// <summary>
    /// 처리시간 
    /// </summary>
    [Galtalix.Data.Definitions.ColumnDefinition("PROC_TIME", Ordinal = 6)]
    public DateTime? ProcTime
    {
      get { return this.Storage.SetWhenNull("PROC_TIME", default(DateTime?)).Get<DateTime?>("PROC_TIME"); }
      set { this.SetValue<SentVersion>("PROC_TIME", value, o => o.ProcTime); }
    }

    /// <summary>
    /// 등록자
    /// </summary>
    [Galtalix.Data.Definitions.ColumnDefinition("REG_ID", Ordinal = 7, Optional = false)]
    public string RegId
    {
      get { return this.Storage.SetWhenNull("REG_ID", string.Empty).Get<string>("REG_ID"); }
      set { this.SetValue<SentVersion>("REG_ID", value, o => o.RegId); }
    }
    /// <summary>
    /// 등록IP
    /// </summary>
    [Galtalix.Data.Definitions.ColumnDefinition("REG_IP", Ordinal = 8, Optional = false)]
    public string RegIP
    {
      get { return this.Storage.SetWhenNull("REG_IP", string.Empty).Get<string>("REG_IP"); }
      set { this.SetValue<SentVersion>("REG_IP", value, o => o.RegIP); }
    }
    /// <summary>
    /// 등록일
    /// </summary>
    [Galtalix.Data.Definitions.ColumnDefinition("REG_DATE", Ordinal = 9, Optional = true)]
    public DateTime? RegDate
    {
      get { return this.Storage.SetWhenNull("REG_DATE", default(DateTime?)).Get<DateTime?>("REG_DATE"); }
      set { this.SetValue<SentVersion>("REG_DATE", value, o => o.RegDate); }
    }

  }

}
