namespace Galtalix.Data.Core.Assets {
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Words {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Words() {
        }
        
        /// <summary>
        ///   このクラスで使用されるキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Galtalix.Data.Core.Assets.Words", typeof(Words).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   このリソース クラスを使用して、すべての検索リソースの現在のスレッドの CurrentUICulture
        ///   プロパティをオーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   接続文字列を設定してください。データベースに接続できません。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string CONN_STR_MUST_BE_SET {
            get {
                return ResourceManager.GetString("CONN_STR_MUST_BE_SET", resourceCulture);
            }
        }
        
        /// <summary>
        ///   データ格納テーブルの名前が一致しません。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string DATA_SOURCE_TABLE_NAME_IS_NOT_MATCHED {
            get {
                return ResourceManager.GetString("DATA_SOURCE_TABLE_NAME_IS_NOT_MATCHED", resourceCulture);
            }
        }

        /// <summary>
        ///   END文が定義されていません。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string END_SENTENCE_IS_NOT_DEFINED {
            get {
                return ResourceManager.GetString("END_SENTENCE_IS_NOT_DEFINED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   クエリービルダのFromメソッドに SelectSqlQueryBuilderクラスのインスタンスを渡さないでください。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string EX_SQL_QUERY_BUILDER_0001 {
            get {
                return ResourceManager.GetString("EX_SQL_QUERY_BUILDER_0001", resourceCulture);
            }
        }

        /// <summary>
        ///   クエリービルダのFromメソッドに 当該SelectSqlQueryBuilderクラスのインスタンスを渡さないでください。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string EX_SQL_QUERY_BUILDER_0002 {
            get {
                return ResourceManager.GetString("EX_SQL_QUERY_BUILDER_0002", resourceCulture);
            }
        }

        /// <summary>
        /// Generate 文とEnd 文の組合せが不正です。terminate文を実行したかどうか確認してください。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string EX_SQL_QUERY_BUILDER_0003 {
            get {
                return ResourceManager.GetString("EX_SQL_QUERY_BUILDER_0003", resourceCulture);
            }
        }        
        
        /// <summary>
        ///   マッピング対象のオブジェクトが定義されていません。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string MAPPING_OBJECT_IS_NOT_DEFINED {
            get {
                return ResourceManager.GetString("MAPPING_OBJECT_IS_NOT_DEFINED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   指定したポコ型は列定義情報キャッシュに登録されていません。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string POCO_NOT_REG_IN_COLUMN_DEF_CACHE {
            get {
                return ResourceManager.GetString("POCO_NOT_REG_IN_COLUMN_DEF_CACHE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   マッピングのコントローラークラス属性が宣言されていません。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string TABLE_MAPPER_ATTR_IS_NOT_DECLARED {
            get {
                return ResourceManager.GetString("TABLE_MAPPER_ATTR_IS_NOT_DECLARED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   コントロールクラスを定義して下さい。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string TABLE_MAPPER_SHOULD_BE_DEFINED {
            get {
                return ResourceManager.GetString("TABLE_MAPPER_SHOULD_BE_DEFINED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   テーブルのスキーマ情報を設定してください。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string TABLE_SCHEMA_MUST_BE_SET {
            get {
                return ResourceManager.GetString("TABLE_SCHEMA_MUST_BE_SET", resourceCulture);
            }
        }
    }
}
