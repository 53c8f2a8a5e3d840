/*
 * Keeps catalog directory records and moves them through a registration and status workflow, using
 * two repositories that share one SQL connection: one for directory rows and one for file rows.
 * Most lookups go through Select(idx), which filters by the category code fixed at construction.
 * Each int overload resolves its record that way and passes it to the CatalogDir overload, so an
 * unknown index ends as false. Queries are private Criteria subclasses that keep their arguments
 * in Storage slots and, in Assign, add WHERE, ORDER BY, TOP or a grouped subquery to the builder.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using Feather.Core;
using Galtalix.Data;
using Galtalix.Data.Columns;
using Galtalix.Data.Columns.Common;
using Galtalix.Data.Definitions;
using Galtalix.Data.Repository;
using Builder = Galtalix.Data.Builder;
using Definitions = Galtalix.Data.Definitions;
using Catalog.Domain.Scheduler;

namespace Catalog.Service.Component {
    
    
    

    public sealed class CatalogService : ICatalogQueryService, IAcceptLogger, IDisposable {
		
		#region [IAcceptLogger]

		/// <summary>
		/// Set only through IAcceptLogger and may stay null, so every catch block checks it before
		/// logging the stack trace.
		/// </summary>
		ILogger __logger = null;
		void IAcceptLogger.Accept(ILogger logger) { __logger = logger; }
		
		#endregion

		/// <summary>
		/// Used as the category filter by Select(idx), CandidateDir, CanDownload and Nominate; it
		/// is empty when built through New(IDbConnection).
		/// </summary>
		private string __catcd;
		private readonly IDbConnection __sqlconn;
		
		private readonly IDataRepository<CatalogDir> __r1;
		private readonly IDataRepository<CatalogFile> __r2;
		

		private CatalogService(string catcd, IDbConnection sqlconn) {
			__catcd 	= catcd;
			__sqlconn 	= sqlconn;
			
			// Both repositories wrap the given connection with the SqlClient provider; Dispose
			// disposes these repositories but never disposes the connection itself.
			__r1 = DataRepository.Create<CatalogDir>(__sqlconn, null, "System.Data.SqlClient");
			__r2 = DataRepository.Create<CatalogFile>(__sqlconn, null, "System.Data.SqlClient");
		}

        public static CatalogService New(string catcd, IDbConnection sqlconn) {
			return new CatalogService(catcd, sqlconn);
		}

		/// <summary>
		/// With an empty category code, CatalogDirCriteria skips the category clause, so
		/// Select(idx) matches by index alone.
		/// </summary>
		public static ICatalogQueryService New(IDbConnection sqlconn) {
			return new CatalogService(string.Empty, sqlconn);
		}

		#region [Select]

		/// <summary>
		/// Uses the list constructor, so Idx stays -1 and the HasDir branch adds CAT_CD equality
		/// and DIR IN (dir); the lowest idx wins.
		/// </summary>
		public CatalogDir Select(string catcd, string dir) {
			return __r1.Find(new CatalogDirCriteria(catcd, new[] { dir })).FirstOrDefault();
		}

		/// <summary>
		/// Idx must be above zero to be used. With idx 0 and a non-empty category, only the
		/// category filter applies and the first row of that category comes back. With an empty
		/// category as well, the 1=2 clause matches nothing.
		/// </summary>
		public CatalogDir Select(int idx) {
			return __r1.Find(new CatalogDirCriteria(__catcd, idx)).FirstOrDefault();
		}

		/// <summary>
		/// 이전 정보 조회.
		/// </summary>
		public CatalogDir SelectPrevious(int idx) {
			// Looks up the current row first; MaxVersionCriteria then keeps only rows below its
			// IDX. Rows 3 (v1), 5 (v2) and 7 (v2), with current 9: the highest earlier version is
			// 2, so row 7 is returned.
			var dir = Select(idx);
			if (dir == null) { return null; }

			return __r1.Find(new MaxVersionCriteria(dir.CategoryCode, dir.Idx)).FirstOrDefault();
		}

		/// <summary>
		/// Idx defaults to -1, so there is no idx limit: the highest-IDX row among those holding
		/// the category's top version.
		/// </summary>
		public CatalogDir SelectMax(string catcd) {
			return __r1.Find(new MaxVersionCriteria(catcd)).FirstOrDefault();
		}

		#endregion

		/// <summary>
		/// 주어진 문자열 배열에서 아직 등록되지 않은 항목을 찾아 반환한다.
		/// </summary>
		public IEnumerable<string> CandidateDir(IEnumerable<string> dir) {
			// Returns before querying when there is nothing to check.
			if ((dir == null) || (dir.Count() == 0)) { return new string[0]; }
			try {
				// Except also removes duplicates from the input: [a, b, b, c] with b registered
				// gives [a, c].
				return dir.Except(__r1.Find(new CatalogDirCriteria(__catcd, dir)).Select(o => o.Dir));
			} catch (Exception e) {
				if (__logger != null) { __logger.Exception(e.StackTrace); }
				return new string[0];
			}
		}

		public string GetDir(int idx) {
			var o = Select(idx);
			// An unknown index gives an empty string, never null.
			return (o == null) ? string.Empty : o.Dir;
		}

		/// <summary>
		/// 버전 부여.
		/// </summary>
		public bool GrantSysVer(int idx, int version) {
			return GrantSysVer(Select(idx), version);
		}
		
		/// <summary>
		/// 버전 부여.
		/// </summary>
		public bool GrantSysVer(CatalogDir dir, int version) {
			// A null record returns false before anything is written, which is how the int
			// overload reports an unknown index.
			if (dir == null) { return false; }
			
			dir.Version = version;
			dir.Status	= CatalogDirStatus.GrantSysVer;
			dir.ProcDate= DateTime.Now;
			
			return __r1.Update(dir);
		}

		/// <summary>
    	/// 다운로드 가능 여부.
    	/// </summary>
		public bool CanDownload(IEnumerable<string> files) {
			try {
				// Collects file names of this category's rows whose USE_YN is "Y". The result is
				// true only when every one of them is in files. Active {x, y} with files {x, y, z}
				// is true; with files {x}, y remains, so false. No active rows gives true.
				var actBuild = __r2.Find(new CatalogFileCriteria(__catcd, "Y")).Select(o => o.FileName);
				var candidate = actBuild.Except(files);
    			return (candidate.Count() == 0);
			} catch (Exception e) {
				if (__logger != null) { __logger.Exception(e.StackTrace); }
    			return false;
			}
    	}

		#region [변경관리]

		public int Nominate(string dir, Holder holder) {
			try {
				// A directory already registered under this category returns -1, the same value
				// any exception returns.
				var o = Select(__catcd, dir);
				if (o != null) { return -1; }
				
				// Idx -1 is only the value before insert; the index that is returned comes from
				// the object Insert gives back.
				var dir2 = new CatalogDir {
					Idx = -1,
					CategoryCode = __catcd,
					Dir = dir,
					Status = "100",
					RegId = holder.Id,
					RegIP = holder.IP,
					RegDate = DateTime.Now
				};
				
				return __r1.Insert(dir2).Idx;
			} catch (Exception e) {
				if (__logger != null) { __logger.Exception(e.StackTrace); }
				return -1;
			}
		}

		/// <summary>
		/// 승인 처리.
		/// </summary>
		public bool AcceptNominate(int idx) {
			return AcceptNominate(Select(idx));
		}

		/// <summary>
		/// 승인 처리.
		/// </summary>
		public bool AcceptNominate(CatalogDir dir) {
			return ChangeStatus(dir, CatalogDirStatus.AcceptNominate);
		}

		/// <summary>
		/// 서버 반영 준비.
		/// </summary>
		public bool ChangeSetUpdatePrepared(int idx) {
			return ChangeSetUpdatePrepared(Select(idx));
		}

		/// <summary>
		/// 서버 반영 준비.
		/// </summary>
		public bool ChangeSetUpdatePrepared(CatalogDir dir) {
			return ChangeStatus(dir, CatalogDirStatus.ChangeSetUpdatePrepared);
		}

		/// <summary>
		/// 서버 반영중.
		/// </summary>
		public bool ChangeSetUpdating(int idx) {
			return ChangeSetUpdating(Select(idx));
		}

		/// <summary>
		/// 서버 반영중.
		/// </summary>
		public bool ChangeSetUpdating(CatalogDir dir) {
			return ChangeStatus(dir, CatalogDirStatus.ChangeSetUpdating);
		}

		/// <summary>
		/// 서버 반영완료.
		/// </summary>
		public bool ChangeSetUpdated(int idx) {
			return ChangeSetUpdated(Select(idx));
		}

		/// <summary>
		/// 서버 반영완료.
		/// </summary>
		public bool ChangeSetUpdated(CatalogDir dir) {
			return ChangeStatus(dir, CatalogDirStatus.ChangeSetUpdated);
		}

		/// <summary>
		/// Only an int overload exists; it calls ChangeStatus directly with the looked-up record.
		/// </summary>
		public bool Failed(int idx) {
			return ChangeStatus(Select(idx), CatalogDirStatus.Failed);
		}

		#endregion
		
		#region [목록]

		public IEnumerable<CatalogDir> SelectAll() {
			// This criteria adds no WHERE clause itself, so rows of every category are listed,
			// ordered by idx ascending.
			return __r1.Find(new SortCatalogDirCriteria(SortDirection.ASC, "idx"));
		}

		public Block<CatalogDir> SelectAll(int index, int maxRows = 10, int maxBlock = 10) {
			// Same ordering as SelectAll; index, maxRows and maxBlock go unchanged to the
			// repository's paged Find.
			return __r1.Find(new SortCatalogDirCriteria(SortDirection.ASC, "idx"), index, maxRows, maxBlock);
		}

		public IEnumerable<CatalogDir> SelectByCategoryCode(string catcd) {
			// Passing -1 leaves HasIdx false, so only the category filter applies; an empty code
			// returns an empty array without querying.
			if (string.IsNullOrEmpty(catcd)) { return new CatalogDir[0]; }
			return __r1.Find(new CatalogDirCriteria(catcd, -1));
		}
		
		public Block<CatalogDir> SelectByCategoryCode(string catcd, int index, int maxRows = 10, int maxBlock = 10) {
			if (string.IsNullOrEmpty(catcd)) { return new Block<CatalogDir>(0, 0, new CatalogDir[0]); }
			return __r1.Find(new CatalogDirCriteria(catcd, -1), index, maxRows, maxBlock);
		}

		#endregion
		
		#region [등록 취소]

		public bool Unregister(int idx) {
			// The check is needed because Select with an idx of zero or less falls back to the
			// category's first row, and that row would be deleted.
			if (idx <= 0) { return false; }
			
			var o = Select(idx);
			if (o != null) {
				return __r1.Delete(o);
			}
			
			return false;
		}

		#endregion
		
		
		#region [IDisposable]
		
		public void Dispose() {
			// Each repository is disposed on its own, and exceptions are swallowed, so a failure
			// in the first still lets the second be disposed.
			var disposable = new IDisposable[] { __r1, __r2 };
			foreach (var o in disposable) {
				if (o != null) {
					try {
						o.Dispose();
					} catch {}
				}
			}
		}

		#endregion

		/// <summary>
		/// Shared by every status method: stamps the new status and ProcDate whatever the current
		/// status is, then updates the row.
		/// </summary>
		private bool ChangeStatus(CatalogDir dir, string status) {
			if (dir == null) { return false; }
			
			dir.Status	= status;
			dir.ProcDate= DateTime.Now;
			return __r1.Update(dir);
		}
		
		
		
		#region [CatalogDirCriteria]
		
		private class SortCatalogDirCriteria : Criteria {
			public SortCatalogDirCriteria(SortDirection dir, string prop) {
				// SetWhenNull stores the property name in A0 and the direction in A1; the getters
				// below fall back to "idx" and ASC.
				Storage
				.SetWhenNull("A0", prop)
				.SetWhenNull("A1", dir);
			}

			protected override Builder.SqlQueryBuilder Assign(Builder.SqlQueryBuilder builder) {
				var sql = builder as Builder.SelectSqlQueryBuilder;
				sql.UseOrderBy = true;
				sql.OrderBy.Add(new SortDBColumn(GetColumn(sql, Prop), Direction));
				return base.Assign(builder);
			}

			/// <summary>
			/// Only "idx" maps to a column; any other name gives a null column to the sort.
			/// </summary>
			private DBColumn GetColumn(Builder.SelectSqlQueryBuilder sql, string prop) {
				if ("idx".Equals(prop)) {
					return sql.Column<CatalogDir>(o => o.Idx);
				}
				return null;
			}

			string Prop { get { return Storage.Get<string>("A0", "idx"); } }
			SortDirection Direction { get { return Storage.Get<SortDirection>("A1", SortDirection.ASC); } }
		}
		
		private class CatalogDirCriteria : Criteria {
			public CatalogDirCriteria(string category, int idx) {
				Storage
				.SetWhenNull("S0", category)
				.SetWhenNull("S2", idx);
			}

			public CatalogDirCriteria(string category, IEnumerable<string> dir) {
				Storage
				.SetWhenNull("S0", category)
				.SetWhenNull("S1", dir);
			}

			protected override Builder.SqlQueryBuilder Assign(Builder.SqlQueryBuilder builder) {
				// With no filter at all, the 1=2 clause makes the query return no rows rather than
				// the whole table.
				if (!HasDir && !HasIdx && !HasCategory) {
					builder.Where.AddClause(qr => qr.Equals(builder.Text("1"), builder.Text("2")));
					return builder;
				}

				if (HasCategory) {
					builder.Where.AddClause(qr => qr.Equals(builder.Column<CatalogDirCriteria>(o => o.CategoryCode), CategoryCode));
				}
				
				// A positive Idx takes precedence; the directory IN list is used only when no
				// index was given.
				if (HasIdx) {
					builder.Where.AddClause(qr => qr.Equals(builder.Column<CatalogDirCriteria>(o => o.Idx), Idx));
				} else if (HasDir) {
					builder.Where.AddClause(qr => qr.Equals(builder.Column<CatalogDirCriteria>(o => o.CategoryCode), CategoryCode));
					builder.Where.AddClause(qr => qr.In(builder.Column<CatalogDirCriteria>(o => o.Dir), Dir.Cast<object>().ToArray()));
				}
				
				var sql = builder as Builder.SelectSqlQueryBuilder;
				sql.UseOrderBy = true;
				// Always sorted by IDX ascending, so callers using FirstOrDefault get the lowest
				// index.
				sql.OrderBy.Add(new SortDBColumn(builder.Column<CatalogDir>(o => o.Idx), SortDirection.ASC));
				
				return builder;
			}

			/// <summary>
			/// Strictly positive, so both the -1 default and 0 mean no index here.
			/// </summary>
			internal bool HasIdx { get { return 0 < Idx; } }
			internal bool HasDir { get { return 0 < Dir.Count(); } }
			bool HasCategory { get { return !string.IsNullOrEmpty(CategoryCode); } }

			[ColumnDefinition("IDX")]
			internal int Idx { get { return Storage.Get<int>("S2", -1); } }
			
			[ColumnDefinition("CAT_CD")]
			internal string CategoryCode { get { return Storage.Get<string>("S0", string.Empty); } }
			
			[ColumnDefinition("DIR")]
			internal IEnumerable<string> Dir { get { return Storage.Get<IEnumerable<string>>("S1", new string[0]); } }
		}

		#endregion


		private class MaxVersionCriteria : Criteria {
			#region [DB Column]
			
			[ColumnDefinition("VERSION")]
			internal int Version { get; }
			
			[ColumnDefinition("CAT_CD")]
			internal string CategoryCode { get { return Storage.Get<string>("S0", string.Empty); } }
			
			[ColumnDefinition("IDX")]
			internal int Idx { get { return Storage.Get<int>("S1", -1); } }

			/// <summary>
			/// Unlike CatalogDirCriteria, 0 counts as an index here; only the -1 default disables
			/// the IDX limit.
			/// </summary>
			internal bool HasIdx { get { return -1 < Idx; } }

			#endregion

			public MaxVersionCriteria(string catcd, int idx = -1) {
				Storage
				.SetWhenNull("S0", catcd)
				.SetWhenNull("S1", idx);
			}

			/// <summary>
			/// Produces TOP 1 rows WHERE CAT_CD = category AND VERSION = (subquery) [AND IDX &lt;
			/// idx] ORDER BY IDX DESC, so among rows tied on the top version the highest index
			/// wins.
			/// </summary>
			protected override Builder.SqlQueryBuilder Assign(Builder.SqlQueryBuilder builder) {
				Builder.SelectSqlQueryBuilder sql = null;
				sql = builder as Builder.SelectSqlQueryBuilder;

				sql.UseTop = true;
				sql.UseOrderBy = true;
				sql.Top = new Builder.TopSelect(1, Builder.TopMethod.Row);
				sql.Where.AddClause(qr => qr.Equals(builder.Column<MaxVersionCriteria>(o => o.CategoryCode), CategoryCode));
				sql.Where.AddClause(qr => qr.Equals(builder.Column<MaxVersionCriteria>(o => o.Version), Condition(Definitions.TableSchema.Extract(builder))));
				if (HasIdx) {
					sql.Where.AddClause(qr => qr.LessThan(builder.Column<MaxVersionCriteria>(o => o.Idx), Idx));
				}
				sql.OrderBy.Add(new SortDBColumn(builder.Column<MaxVersionCriteria>(o => o.Idx), SortDirection.DESC));
				return builder;
			}

			private Builder.SelectSqlQueryBuilder Condition(Definitions.TableSchema schema) {
				// The subquery reads the same table schema under alias T2 and selects MAX(VERSION)
				// as V.
				var sql = schema.SelectBuilder("T2", "System.Data.SqlClient");
				sql.UseGroupBy = true;
				sql.Add(sql.Column<MaxVersionCriteria>(o => o.Version).Max("V"));
				sql.GroupBy.Add(sql.Column<MaxVersionCriteria>(o => o.CategoryCode));
				// The same IDX limit is applied inside the subquery, so the maximum covers only
				// earlier rows and not the current one.
				if (HasIdx) {
					sql.Where.AddClause(qr => qr.LessThan(sql.Column<MaxVersionCriteria>(o => o.Idx), Idx));
				}
				sql.Having.AddClause(qr => qr.Equals(sql.Column<MaxVersionCriteria>(o => o.CategoryCode), CategoryCode));
				return sql;
			}
		}
        #region CatalogFileCriteria_i
        
        [Serializable]
        private class CatalogFileCriteria : Criteria {
            #region CatalogFileCriteria_f
            
            public CatalogFileCriteria(string category, string yn) {
                // Slot order is the reverse of the other criteria: S0 holds the yes/no flag and S1
                // holds the category.
                this.Storage.SetWhenNull("S0", yn).SetWhenNull("S1", category);
            }

            #endregion
            #region Assign_m
            
            /// <summary>
            /// Criteria Assign.  
            /// </summary>
            protected override global::Galtalix.Data.Builder.SqlQueryBuilder Assign(global::Galtalix.Data.Builder.SqlQueryBuilder builder) {
                
                // Both clauses are always added. Unlike CatalogDirCriteria, an empty category code
                // is not skipped but compared as a value.
                builder.Where.AddClause(qr => qr.Equals(builder.Column<global::Catalog.Service.Component.CatalogService.CatalogFileCriteria>(o => o.CategoryCode), this.CategoryCode));
                builder.Where.AddClause(qr => qr.Equals(builder.Column<global::Catalog.Service.Component.CatalogService.CatalogFileCriteria>(o => o.UseYN), this.UseYN));
                return builder;
            }

            #endregion
            #region [Storage]
            /* Start AutoGen */

            [global::Galtalix.Data.Definitions.ColumnDefinition("CAT_CD")]
            internal string CategoryCode {
                get {
                    return this.Storage.Get<string>("S1", string.Empty);
                }
            }

            [global::Galtalix.Data.Definitions.ColumnDefinition("USE_YN")]
            internal string UseYN {
                get {
                    // Read without a default value, unlike CategoryCode.
                    return this.Storage.Get<string>("S0");
                }
            }

            /* End AutoGen */
            #endregion
        }

        #endregion CatalogFileCriteria_i
    }
}
