/*
 * Builds WHERE clauses for map queries from optional filter values kept in the criteria's storage
 * slots. Assign adds an equality clause for category code and type whenever they are non-empty.
 * For name, scale, edition and group id it adds one only when the queried table's schema has that
 * column, so one criteria can serve tables with different columns. Title is matched with Like
 * instead of equality.
 */
namespace Catalog.Service
{
  using System;
  using Galtalix.Data.Definitions;
  using Galtalix.Data.Columns.Common;
  using Galtalix.Data.Core.Clauses;

  /// <summary>map-object가 Query로 handle됨</summary>
  [Serializable]
  public sealed class MapServiceCriteria : Feather.Core.Criteria
  {
    /// <summary>
    /// Null strings are stored as empty, which the Has checks treat as no filter, as they do a
    /// negative groupId; seqNo is accepted but never stored or filtered on.
    /// </summary>
    public MapServiceCriteria(string catcd = null, string type = null, string name = null, string scale = null, string title = null, string edition = null, int groupId = -1, int seqNo = -1)
    {
      // Title goes to slot S5 and edition to S4, the reverse of their parameter order; the
      // properties below read the same slots.
      this.Storage.SetWhenNull("S0", catcd, string.Empty).SetWhenNull("S1", type, string.Empty).SetWhenNull("S2", name, string.Empty).SetWhenNull("S3", scale, string.Empty).SetWhenNull("S4", edition, string.Empty).SetWhenNull("S5", title, string.Empty).Set("S6", groupId);
    }

    protected override Galtalix.Data.Builder.SqlQueryBuilder Assign(Galtalix.Data.Builder.SqlQueryBuilder builder)
    {
      // Schema of the table being queried, used to skip filters on columns that table lacks.
      var scm = TableSchema.Extract(builder);
      if(HasCatagoryCode)
      {
        builder.Where.AddClause(qr => qr.Equals(b => b.Column<MapServiceCriteria>(o => o.CategoryCode), CategoryCode));
      }
      if(HasType)
      {
        builder.Where.AddClause(qr => qr.Equals(b => b.Column<MapServiceCriteria>(o => o.Type), Type));
      }
      if(HasName)
      {
        // Column for the Name property, which is marked NAME below. It is checked against the
        // schema before any clause is added.
        var column = builder.Column<MapServiceCriteria>(o => o.Name);
        if(scm.HasColumn(column))
        {
          builder.Where.AddClause(qr => qr.Equals(column, Name));
        }
      }
      if(HasScale)
      {
        var column = builder.Column<MapServiceCriteria>(o => o.Scale);
        if(scm.HasColumn(column))
        {
          builder.Where.AddClause(qr => qr.Equals(column, Scale));
        }
      }
      if(HasTitle)
      {
        var column = builder.Column<MapServiceCriteria>(o => o.Title);
        if(scm.HasColumn(column))
        {
          // Title uses a Like clause with Suffix.Postfix rather than equality, unlike every other
          // filter here.
          builder.Where.AddClause(qr => qr.Like(column, Title, Suffix.Postfix));
        }
      }
      if(HasEdition)
      {
        var column = builder.Column<MapServiceCriteria>(o => o.Edition);
        if(scm.HasColumn(column))
        {
          builder.Where.AddClause(qr => qr.Equals(column, Edition));
        }
      }
      if(HasGroupId)
      {
        var column = builder.Column<MapServiceCriteria>(o => o.GroupId);
        if(scm.HasColumn(column))
        {
          builder.Where.AddClause(qr => qr.Equals(column, GroupId));
        }
      }
      return builder;
    }

    private bool HasCatagoryCode { get { return !string.IsNullOrEmpty(CategoryCode); } }
    private bool HasType { get { return !string.IsNullOrEmpty(Type); } }
    private bool HasName { get { return !string.IsNullOrEmpty(Name); } }
    private bool HasScale { get { return !string.IsNullOrEmpty(Scale); } }
    private bool HasEdition { get { return !string.IsNullOrEmpty(Edition); } }
    private bool HasTitle { get { return !string.IsNullOrEmpty(Title); } }
    /// <summary>
    /// Zero is a real filter value; only negative ids, such as the default -1, mean no group
    /// filter. For example, groupId 0 on a table with GRP_ID adds GRP_ID = 0.
    /// </summary>
    private bool HasGroupId { get { return 0 <= GroupId; } }

    [ColumnDefinition("CAT_CD")]
    private string CategoryCode { get { return Storage.Get<string>("S0"); } }
    [ColumnDefinition("TYPE")]
    private string Type { get { return Storage.Get<string>("S1"); } }
    [ColumnDefinition("NAME")]
    private string Name { get { return Storage.Get<string>("S2"); } }
    [ColumnDefinition("SCALE")]
    private string Scale { get { return Storage.Get<string>("S3"); } }
    [ColumnDefinition("EDITION")]
    private string Edition { get { return Storage.Get<string>("S4"); } }
    [ColumnDefinition("TITLE")]
    private string Title { get { return Storage.Get<string>("S5"); } }
    /// <summary>
    /// Reads -1 when slot S6 holds nothing.
    /// </summary>
    [ColumnDefinition("GRP_ID")]
    private int GroupId { get { return Storage.Get<int>("S6", -1); } }
  }
}
