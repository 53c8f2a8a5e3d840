/*
 * Pairs one object being persisted with the kind of SQL command run for it, and records whether
 * the database reported a change. The schema is built from the object itself when the result is
 * created through New. Apply uses that schema's column names to copy values from the current
 * reader row back into the object through IValueBag, and sets Updated from whether that copy
 * finished without an exception.
 */
using System;
using System.Data;
using System.Linq;
using Galtalix.Data.Builder;
using Galtalix.Data.Definitions;

namespace Galtalix.Data.Repository
{
    /// <summary>
    /// トランザクションを考慮したときのデータベースの永続化処理の結果を表します。
    /// このクラスは継承できません。
    /// </summary>
    [Serializable]
    public sealed class PersistenceResultTx
    {
        /// <summary>
        /// 永続化データの処理結果である値のセットを格納する
        /// アプリケーション固有のデータオブジェクトを取得します。
        /// </summary>
		public object Instance { get { return __instance; } }

        /// <summary>
        /// データベースに格納されているデータを更新したかどうかの結果フラグを取得するか、
        /// 設定します。
        /// </summary>
        public bool Updated
        {
            get { return __updated; }
            internal set { __updated = value; }
        }

		/// <summary>
		/// データの処理の種類を取得します。
		/// </summary>
		internal SqlCommand Type { get { return __type; } }

        readonly object __instance;
        readonly TableSchema __schema;
        readonly SqlCommand __type;
        bool __updated;
    
        private PersistenceResultTx(object instance, SqlCommand type)
        {
            __instance = instance;
            __schema = TableSchema.New(instance, true);
            __type = type;
        }

        internal static PersistenceResultTx New(object instance, SqlCommand type)
        {
            return new PersistenceResultTx(instance, type);
        }

        /// <summary>
        /// 指定されたデータリーダーの値を引数反映させ、PersistenceResultTx
        /// オブジェクトに更新された結果を格納して返します。
        /// </summary>
        /// <param name="reader">データベースのレコードセットを取得するために使用する System.Data.IDataReader オブジェクト。</param>
        /// <returns>指定されたデータリーダーの値を反映させた当インスタンス。</returns>
        internal PersistenceResultTx Apply(IDataReader reader)
        {
            try {
                IValueBag bag = __instance as IValueBag;
                foreach (IColumnDefinition col in __schema.Columns.ToArray()) {
                    // A column that is NULL in the row is skipped, so the object keeps whatever
                    // value it already held for that column.
                    if(reader.IsDBNull(reader.GetOrdinal(col.ColumnName)))
                        continue;
                    bag.Add(col.ColumnName, reader.GetValue(reader.GetOrdinal(col.ColumnName)));
                }
                // Updated becomes true only after every schema column has been read. A column
                // missing from the reader, or an instance that is not an IValueBag, raises an
                // exception. That exception sets Updated to false, and any values already copied
                // before it stay in the object.
                __updated = true;
            }
            catch {
                __updated = false;
            }
            return this;
        }
    }
}
