/*
 * Looks up ship records through a repository by IMO number, by customer and ship code, or by
 * arbitrary criteria with optional paging. The contact-mail helpers build on those lookups and
 * substitute a default when Email3 is empty. The batch variant keys its results with the nested
 * issuer.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Catalog.External.Domain;
using Galtalix.Data.Repository;
using Feather.Core;
using Feather.Messaging;

namespace Catalog.External.Impl
{
    /// <summary>
    /// 出荷情報を操作するサービス実装クラスです。
    /// </summary>
    public sealed class ShipQueryService : IShipQueryService, IAcceptLogger
    {
        /// <summary>
        /// Builds a dictionary key from a ShipInfo by joining its customer code and ship code with
        /// a colon; for example, customer "C01" and ship "S7" give "C01:S7".
        /// </summary>
        internal class ShipKeyIssuer : IIssuer
        {
            public ShipKeyIssuer()
            { 
            }

            public string Issue(object obj)
            {
                ShipInfo o = obj as ShipInfo;
                return string.Format("{0}:{1}", o.CustCode, o.Code);
            }
        }

        private ShipQueryService(IDbConnection sqlconn, ILogger logger = null)
        {
            __r       = DataRepository.Create<ShipInfo>(sqlconn);
            __logger = logger;
        }

        public static IShipQueryService New(IDbConnection sqlconn, ILogger logger = null)
        {
            return new ShipQueryService(sqlconn, logger);
        }

        /// <summary>
        /// IMO番号で出荷情報を取得する。
        /// </summary>
        /// <param name="imo">船舶身元番号</param>
        /// <returns>検索結果</returns>
        public IEnumerable<ShipInfo> GetShip(string imo)
        {
            return GetShip(new ShipCriteria(null, null, imo, null, null));
        }
        /// <summary>
        /// 出荷情報を検索する。
        /// </summary>
        /// <param name="criteria">出荷情報の検索条件</param>
        /// <returns>検索結果</returns>
        public IEnumerable<ShipInfo> GetShip(ShipCriteria criteria)
        {
            if (criteria == null) return new ShipInfo[0];
            return __r.Find(criteria);
        }

        public Block<ShipInfo> GetShip(ShipCriteria criteria, int index = 0, int maxRows = 10, int maxBlock = 10)
        {
            // Unlike the unpaged overload, a null criteria here pages through all ships instead of
            // returning nothing.
            if (criteria == null) return __r.FindAll(index, maxRows, maxBlock);

            return __r.Find(criteria, index, maxRows, maxBlock);
        }

        public ShipInfo GetShip(string custcd, string shipcd)
        {
            try
            {
                // Only the first match is used. Lookup errors are logged and turned into null,
                // which the mail helper treats like a missing ship.
                return GetShip(new ShipCriteria(custcd, shipcd, null, null, null)).FirstOrDefault();
            }
            catch (Exception ex)
            {
                if (__logger != null) __logger.Exception(ex.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// 船舶の担当者メールアドレスを返却する。
        /// </summary>
        /// <param name="custcd">荷主コード</param>
        /// <param name="shipcd">船舶コード</param>
        /// <param name="default">デフォルトアドレス</param>
        /// <returns>船舶の担当者メールアドレス</returns>
        public string GetPICMailAddress(string custcd, string shipcd, string @default = "")
        {
            ShipInfo info = GetShip(custcd, shipcd);
            if (info != null)
            {
                // An Email3 that is null or empty yields the caller's default, just as a missing
                // ship does.
                return string.IsNullOrEmpty(info.Email3) ? @default : info.Email3;
            } else return @default;
        }

        public IDictionary<string, string> GetPICMailAddress(ShipCriteria criteria, string @default = "")
        {
            // ToDictionary throws if two ships produce the same key, and a null criteria gives an
            // empty dictionary. Unlike the single lookup, errors here are not caught.
            return this.GetShip(criteria).ToDictionary(s => __issuer.Issue(s), s => string.IsNullOrEmpty(s.Email3) ? @default : s.Email3);
        }

        private bool __disposed;
        private ILogger __logger;
        private readonly IDataRepository<ShipInfo> __r;

        /// <summary>
        /// One shared issuer instance builds every key for the batch mail lookup.
        /// </summary>
        private readonly IIssuer __issuer = new ShipKeyIssuer();

        public void Dispose()
        {
            if (__disposed) return;
            try
            {
                __r.Dispose();
            } catch (Exception)
            { 
            } finally
            {
                __disposed = true;
            }
        }

        void IAcceptLogger.Accept(ILogger proxy)
        {
            __logger = proxy;
        }
    }
}
