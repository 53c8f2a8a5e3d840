using System;
using System.Collections.Generic;
using Feather.Core.Data;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace Catalog.Domain.Owner
{
  [DataContract()]
  [Galtalix.Data.Definitions.TableMapper("TB_REL_DF_INVT", MapTo = typeof(InventoryRelTx))]
  [Serializable()]
  public sealed class InventoryRelTx : CoreObject
  {
    /// <summary>
    /// Constructor Initializes a new instance of <seealso cref="InventoryRelTx"/> class
    /// </summary>
    public InventoryRelTx() { }
    /// <summary>
    /// Constructor Initializes a new instance of <seealso cref="InventoryRelTx"/> class
    /// </summary>
    /// <param name="o">Source instance</param>
    public InventoryRelTx(InventoryRelTx o) : base(o) { this.Inventories = new List<InventoryTx>(o.Inventories); }

    /// <summary>
    /// Displays formatted values of <seealso cref="InventoryRelTx.TokenId"/>, <seealso cref="InventoryRelTx.RequestType"/>, <seealso cref="InventoryRelTx.ScheduledTime"/>
    /// </summary>
    /// <returns>A formatted string</returns>
    public override string ToString() => $"{this.TokenId} | {this.RequestType} | {this.ScheduledTime}";

    /// <summary>
    /// Determines whether the specified objects are equal.
    /// </summary>
    /// <param name="obj"> The object to compare with the current object.</param>
    /// <returns>
    /// true if the specified object is equal to the current object; otherwise, false.
    /// </returns>
    public override bool Equals(object obj)
    {
      // A null argument is unequal rather than an error.
      if (obj == null)
        return false;

      // This is reference identity, because the operator is not overloaded here, so the field
      // comparisons are skipped for the same instance.
      if (this == obj)
        return true;

      // Requires the exact same runtime type, so the cast below never yields null.
      if (base.GetType() != obj.GetType())
        return false;

      InventoryRelTx o = obj as InventoryRelTx;
      // Two rows are equal when TokenId, CustCode, IMO and EmailAddr all match. EmailAddr counts
      // even though it is not a key column, so the same token, customer and ship with different
      // addresses give separate entries.
      return (this.TokenId.Equals(o.TokenId) && this.CustCode.Equals(o.CustCode) && this.IMO.Equals(o.IMO) && this.EmailAddr.Equals(o.EmailAddr));
    }

    /// <summary>
    /// Serves as a hash function for <seealso cref="InventoryRelTx"/>.
    /// </summary>
    /// <returns>
    /// A hash code for the current <seealso cref="InventoryRelTx"/>.
    /// </returns>
    public override int GetHashCode() => (this.TokenId.GetHashCode() ^ this.CustCode.GetHashCode() ^ this.IMO.GetHashCode() ^ this.EmailAddr.GetHashCode());

    /// <summary>
    /// TKN_ID
    /// </summary>
    [Galtalix.Data.Definitions.ColumnDefinition("TKN_ID", PrimaryKey = true)]
    [DataMember]
    public Guid TokenId
    {
      // Guid.Empty stands for an unset token. Rows that were never given a token compare equal on
      // this field.
      get { return this.Storage.Get<Guid>("TKN_ID", Guid.Empty); }
      set { this.Storage.Set("TKN_ID", value); }
    }
    /// <summary>
    /// CUST_CD
    /// </summary>
    [Galtalix.Data.Definitions.ColumnDefinition("CUST_CD", PrimaryKey = true)]
    [DataMember]
    public string CustCode
    {
      // The string getters default to empty, so Equals and GetHashCode do not fail on values that
      // were never set. They can still fail if a property is explicitly set to null.
      get { return this.Storage.Get<string>("CUST_CD", string.Empty); }
      set { this.Storage.Set("CUST_CD", value); }
    }
    /// <summary>
    /// IMO
    /// </summary>
    [Galtalix.Data.Definitions.ColumnDefinition("IMO", PrimaryKey = true)]
    [DataMember]
    public string IMO
    {
      get { return this.Storage.Get<string>("IMO", string.Empty); }
      set { this.Storage.Set("IMO", value); }
    }

    /// <summary>
    /// EMAIL_ADDR
    /// </summary>
    [Galtalix.Data.Definitions.ColumnDefinition("EMAIL_ADDR")]
    [DataMember]
    public string EmailAddr
    {
      get { return this.Storage.Get<string>("EMAIL_ADDR", string.Empty); }
      set { this.Storage.Set("EMAIL_ADDR", value); }
    }

    /// <summary>
    /// VERSION
    /// </summary>
    [Galtalix.Data.Definitions.ColumnDefinition("VERSION")]
    [DataMember]
    public int Version
    {
      // -1 marks a version that was never loaded or set.
      get { return this.Storage.Get<int>("VERSION", -1); }
      set { this.Storage.Set("VERSION", value); }
    }

    /// <summary>
    /// 발송요청ID TB_INFO_SEND_REQ_TARGET.SND_REQ_ID
    /// </summary>
    [Galtalix.Data.Definitions.ColumnDefinition("SND_REQ_ID")]
    [DataMember]
    public int RequestId
    {
      // -1 means no send request has been linked yet.
      get { return this.Storage.Get<int>("SND_REQ_ID", -1); }
      set { this.Storage.Set("SND_REQ_ID", value); }
    }

    /// <summary>
    /// 발송요청형식
    /// </summary>
    /// <remarks>
    /// MS—제품설치관리 , RB—리피트전상, CM—자료변경 , CH—점검, ET—불러오기
    /// 신규 : M - 2014.11.26 추가
    /// </remarks>
    [Galtalix.Data.Definitions.ColumnDefinition("SND_REQ_TYPE", MaxSize = 3)]
    [DataMember]
    public string RequestType
    {
      // "000" is the unset value and fits the 3-character column limit. The request-type codes
      // listed above are all shorter than that.
      get { return this.Storage.Get<string>("SND_REQ_TYPE", "000"); }
      set { this.Storage.Set("SND_REQ_TYPE", value); }
    }

    /// <summary>
    /// 발송예약시간
    /// </summary>
    [Galtalix.Data.Definitions.ColumnDefinition("SND_REQ_TIME", Optional = true)]
    [DataMember]
    public DateTime? ScheduledTime
    {
      get { return this.Storage.Get<DateTime?>("SND_REQ_TIME", default(DateTime?)); }
      set { this.Storage.Set("SND_REQ_TIME", value); }
    }

    /// <summary>
    /// REG_ID
    /// </summary>
    [Galtalix.Data.Definitions.ColumnDefinition("REG_ID")]
    [DataMember]
    public string RegId
    {

      get { return this.Storage.Get<string>("REG_ID", String.Empty); }
      set { this.Storage.Set("REG_ID", value); }
    }
    /// <summary>
    /// REG_IP
    /// </summary>
    [Galtalix.Data.Definitions.ColumnDefinition("REG_IP")]
    [DataMember]
    public string RegIP
    {
      get { return this.Storage.Get<string>("REG_IP", String.Empty); }
      set { this.Storage.Set("REG_IP", value); }
    }
    /// <summary>
    /// REG_DATE
    /// </summary>
    [Galtalix.Data.Definitions.ColumnDefinition("REG_DATE", AutoGenerated = true)]
    [DataMember]
    public DateTime RegDate
    {
      get { return this.Storage.Get<DateTime>("REG_DATE", DateTime.Now); }
      set { this.Storage.Set("REG_DATE", value); }
    }

    /// <summary>
    /// 연결된 재고 목록
    /// </summary>
    /// <remarks>
    /// DataMapper를 이용하지 않고 처리하고 있다.
    /// </remarks>
    [System.Xml.Serialization.XmlIgnore]
    public ICollection<InventoryTx> Inventories
    {
      // This is not a mapped column and is excluded from XML serialization, so it has to be filled
      // and saved by separate code. When nothing is stored, the getter supplies a new empty list
      // as the default.
      get { return this.Storage.Get<ICollection<InventoryTx>>("__invt__", new List<InventoryTx>()); }
      set { this.Storage.Set("__invt__", value); }
    }
  }
}
