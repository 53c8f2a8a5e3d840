/*
 * Stores and queries plain-text lists in which each non-empty line is one record of tab-separated
 * fields, read and written as UTF-8. Every lookup reads the whole file again, and the line readers
 * return null when the file is missing, so callers either check for null or substitute an empty
 * list as RemoveItem and CheckLayerListForBasketAndInventory do. Two records count as the same
 * when fields 0, 1 and 3 match. AddItem uses that test through CheckPreAddItem before appending,
 * and RemoveItem deletes by the same three fields and then rewrites the file. ErrorLog appends
 * entries to one dated text file per day inside a given directory.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Text;

namespace UpdateWizard.Manager
{
    /// <summary>
    /// All members are static and keep no state, so each call works only on the file named by its
    /// path argument.
    /// </summary>
    public class FileHandlerClass
    {
        /// <summary>
        /// 파일에 이미 등록된 항목인지 확인하는 함수
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static bool CheckPreAddItem(string filePath, string item)
        {
            // Existence is checked first because GetItemAllList returns null for a missing file,
            // and a missing file counts as not yet registered.
            FileInfo fileInfo = new FileInfo(filePath);

            if (fileInfo.Exists)
            {
                List<string> itemList = GetItemAllList(filePath);

                string compireStr = item.Split('\t')[0] + "\t" + item.Split('\t')[1] + "\t" + item.Split('\t')[2] + "\t" + item.Split('\t')[3];

                // A stored line matches when its fields 0, 1 and 3 equal the item's; field 2 is
                // not compared, so "A\tB\t2\tX" matches a stored "A\tB\t1\tX". The item and every
                // stored line need at least four tab fields, or the Split indexing throws
                // IndexOutOfRangeException.
                var al = itemList.Where(e => e.Split('\t')[0].Equals(item.Split('\t')[0]) && e.Split('\t')[1].Equals(item.Split('\t')[1]) && e.Split('\t')[3].Equals(item.Split('\t')[3]));

                // One match is enough, and duplicates already in the file do not change the
                // result.
                if (al.Count() > 0)
                    return true;
                else
                    return false;
            }
            else
                return false;
        }

        /// <summary>
        /// 파일에서 리스트를 읽어 오는 함수
        /// </summary>
        /// <param name="filePath">경로</param>
        /// <returns>리스트</returns>
        public static List<string> GetItemAllList(string filePath)
        {
            FileInfo fileInfo = new FileInfo(filePath);

            if (!fileInfo.Exists)
            {
                // Returns null rather than an empty list, so every caller must handle null.
                return null;
            }

            //빈 줄은 제외하고 읽음
            var listRaw = File.ReadAllLines(filePath, Encoding.UTF8).ToList();
            // Only lines that are exactly "" are dropped; a line holding only spaces or a tab is
            // kept and will later be split like a record.
            return (from oldstr in listRaw
                    where (!oldstr.Equals(""))
                    select oldstr).ToList();
        }
        /// <summary>
        /// 파일에서 가장 처음에 있는 항목 뽑아오는 함수
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static string GetFirstItem(string filePath)
        {
            FileInfo fileInfo = new FileInfo(filePath);

            if (!fileInfo.Exists)
            {
                return null;
            }

            // Unlike GetItemAllList, blank lines are not skipped, so a file starting with a blank
            // line yields "", while an empty file yields null from FirstOrDefault.
            string result = File.ReadAllLines(filePath, Encoding.UTF8).FirstOrDefault();

            return result;
        }

        /// <summary>
        /// 파일에서 특정 타입의 리스트만 읽어 오는 함수
        /// </summary>
        /// <param name="filePath">경로</param>
        /// <param name="type">뽑아오는 타입</param>
        /// <returns>타입만 존재하는 리스트</returns>
        public static List<string> GetItemListForType(string filePath, string type)
        {
            FileInfo fileInfo = new FileInfo(filePath);
            // A null type returns null like a missing file; an empty type matches every line,
            // because Substring(0, 0) is always "".
            if (!fileInfo.Exists || type == null)
            {
                return null;
            }

            List<string> result = new List<string>();
            foreach (string item in File.ReadAllLines(filePath, Encoding.UTF8))
            {
                // The length test keeps Substring in range; the comparison is ordinal and
                // case-sensitive, so type "AVCS" keeps "AVCS\t..." and "AVCSX..." but not
                // "avcs\t...".
                if (item.Length >= type.Length && item.Substring(0, type.Length).Equals(type))
                {
                    result.Add(item);
                }
            }

            return result;
        }

        /// <summary>
        /// 파일에서 특정 상품의 종류만 뽑는 함수 Digital, Japan, Aus, Kor
        /// </summary>
        /// <param name="filePath">경로</param>
        /// <param name="product">상품의 종류</param>
        /// <returns>해당 상품의 item이 모여있는 상품</returns>
        public static List<string> GetItemListForProducts(string filePath, string product)
        {
            FileInfo fileInfo = new FileInfo(filePath);
            // A missing file returns null. A product other than "DIGITAL" or "PAPER" gives an
            // empty list, and a null product throws NullReferenceException at the first non-empty
            // line.
            if (!fileInfo.Exists)
            {
                return null;
            }

            List<string> result = new List<string>();
            foreach (string item in File.ReadAllLines(filePath, Encoding.UTF8))
            {
                // Blank lines are skipped before any Substring call is made on them.
                if (item.Equals(""))
                {
                    continue;
                }

                // Each branch tests the prefixes in the order written and adds the line at the
                // first match. A line that reaches a prefix test must be at least as long as that
                // prefix, or Substring throws ArgumentOutOfRangeException.
                if (product.Equals("DIGITAL"))
                {
                    if (item.Substring(0, "AVCS".Length).Equals("AVCS"))
                    {
                        result.Add(item);
                    }
                    else if (item.Substring(0, "ARCS".Length).Equals("ARCS"))
                    {
                        result.Add(item);
                    }
                    else if (item.Substring(0, "E_NP".Length).Equals("E_NP"))
                    {
                        result.Add(item);
                    }
                    else if (item.Substring(0, "ADP_TT".Length).Equals("ADP_TT"))
                    {
                        result.Add(item);
                    }
                    else if (item.Substring(0, "ADP_LIGHTS".Length).Equals("ADP_LIGHTS"))
                    {
                        result.Add(item);
                    }
                    else if (item.Substring(0, "ADRS1345".Length).Equals("ADRS1345"))
                    {
                        result.Add(item);
                    }
                    else if (item.Substring(0, "ADRS2".Length).Equals("ADRS2"))
                    {
                        result.Add(item);
                    }
                    else if(item.Substring(0, "ADRS6".Length).Equals("ADRS6"))
                    {
                        result.Add(item);
                    }
                }
                else if (product.Equals("PAPER"))
                {
                    // A line such as "ALRS..." fails the three-letter "ALL" test because its first
                    // three characters are "ALR", and is then added by the "ALRS" test.
                    if (item.Substring(0, "KOREA".Length).Equals("KOREA"))
                    {
                        result.Add(item);
                    }
                    else if (item.Substring(0, "ADMIRALTY".Length).Equals("ADMIRALTY"))
                    {
                        result.Add(item);
                    }
                    else if (item.Substring(0, "JAPAN".Length).Equals("JAPAN"))
                    {
                        result.Add(item);
                    }
                    else if (item.Substring(0, "AUSTRALIA".Length).Equals("AUSTRALIA"))
                    {
                        result.Add(item);
                    }
                    else if (item.Substring(0, "US".Length).Equals("US"))
                    {
                        result.Add(item);
                    }
                    else if (item.Substring(0, "ASD".Length).Equals("ASD"))
                    {
                        result.Add(item);
                    }
                    else if (item.Substring(0, "ATT".Length).Equals("ATT"))
                    {
                        result.Add(item);
                    }
                    else if (item.Substring(0, "ALL".Length).Equals("ALL"))
                    {
                        result.Add(item);
                    }
                    else if (item.Substring(0, "ALRS".Length).Equals("ALRS"))
                    {
                        result.Add(item);
                    }
                }
            }
            return result;
        }
        
        /// <summary>
        /// 파일에 해당 item을 저장 하는 함수
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="item"></param>
        public static void AddItem(string filePath, string item)
        {
            // Duplicate detection goes through CheckPreAddItem on fields 0, 1 and 3, so the item
            // must have at least four tab fields.
            if (!CheckPreAddItem(filePath, item))
            {
                // AppendAllText creates the file if it is missing, and the CRLF terminator keeps
                // each item on its own line for later ReadAllLines calls.
                File.AppendAllText(filePath, item.ToString() + "\r\n", Encoding.UTF8);
            }
            else
            {
                // A duplicate leaves the file untouched and is only reported on the console, so
                // the caller cannot detect it from a return value.
                Console.WriteLine("이미 등록 된 아이템입니다.");
            }
        }

        /// <summary>
        /// 파일에 여러개의 item을 저장 하는 함수
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="itemList"></param>
        public static void AddItemAll(string filePath, List<string> itemList)
        {
            // Replaces the whole file rather than appending. Empty strings are dropped, and
            // WriteAllLines ends every line with a newline.
            File.WriteAllLines(filePath, 
                (from item in itemList
                 where (!item.Equals(""))
                 select item).ToList(), Encoding.UTF8);
        }

        public static void UpdateItems(string filePath, IEnumerable<string> updateItems)
        {
            // Writes every item exactly as given, empty strings included, and overwrites the
            // previous content.
            File.WriteAllLines(filePath, updateItems.ToArray(), Encoding.UTF8);
        }

        public static List<VersionInfo> ShipVersion(string filePath)
        {
            FileInfo fileInfo = new FileInfo(filePath);

            if (fileInfo.Exists)
            {
                List<VersionInfo> result = new List<VersionInfo>();
                // The existence check above means GetItemAllList cannot return null here.
                List<string> resultTemp = GetItemAllList(filePath);

                foreach (var item in resultTemp)
                {
                    VersionInfo versionInfo = new VersionInfo();
                    // Each line needs at least five tab fields: the name comes from field 0, the
                    // version from field 2 and the date stamp from field 4, while fields 1 and 3
                    // are ignored.
                    versionInfo.Name = item.Split('\t')[0];
                    versionInfo.Version = item.Split('\t')[2];
                    versionInfo.DateStamp = item.Split('\t')[4];
                    result.Add(versionInfo);
                }

                return result;
            }

            // A missing file yields an empty list, not null as the line readers return.
            return new List<VersionInfo>();
        }

        /// <summary>
        /// 파일 내용 전체 삭제
        /// </summary>
        /// <param name="filePath"></param>
        public static void RemoveItemAll(string filePath)
        {
            // A path that still contains "{0}" is a Global template that SetGlobalPath has not yet
            // resolved, and such a path is skipped. WriteAllText creates the file if it does not
            // exist.
            if(!filePath.Contains("{0}"))
                File.WriteAllText(filePath, "");
        }

        /// <summary>
        /// 파일에서 해당 목록 삭제 하는 함수
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="removeItem"></param>
        public static void RemoveItem(string filePath, string removeItem)
        {
            // A missing file becomes an empty list, so RemoveAll finds nothing and no file is
            // created.
            List<string> items = GetItemAllList(filePath) ?? new List<string>();
            string remove = removeItem.Split('\t')[0] + "\t" + removeItem.Split('\t')[1] + "\t" + removeItem.Split('\t')[3];
            // Every line whose fields 0, 1 and 3 match is removed, using the same rule as
            // CheckPreAddItem. The file is rewritten only when at least one line was removed, and
            // that rewrite also drops the blank lines that GetItemAllList filtered out.
            if (items.RemoveAll(r => r.Split('\t')[0].Equals(removeItem.Split('\t')[0]) && r.Split('\t')[1].Equals(removeItem.Split('\t')[1])  && r.Split('\t')[3].Equals(removeItem.Split('\t')[3])) > 0)
            {
                File.WriteAllLines(filePath, items.ToArray(), Encoding.UTF8);
            }
        }

        public static void ClearAllItem(string filePath)
        {
            List<string> items = new List<string>();
            // Writing an empty sequence truncates the file or creates it empty. Unlike
            // RemoveItemAll, there is no check for an unresolved "{0}" path.
            File.WriteAllLines(filePath, items);

        }

        /// <summary>
        /// 장바구니에 저장된 셀 리스트 확인
        /// </summary>
        /// <param name="basketFilePath"></param>
        /// <param name="inventoryFilePath"></param>
        /// <returns></returns>
        public static List<string> CheckLayerListForBasketAndInventory(string basketFilePath, string inventoryFilePath)
        {
            // Collects the distinct first fields of the basket lines, then any new ones from the
            // inventory lines, in first-seen order; missing files count as empty. Example: basket
            // A, B, A and inventory B, C give A, B, C.
            List<string> result = new List<string>();

            List<string> basketList = GetItemAllList(basketFilePath) ?? new List<string>();
            foreach (string item in basketList)
            {
                bool isPlus = false;
                // Each line triggers a linear scan of the result list, so the cost grows with the
                // number of lines times the number of distinct entries.
                foreach (string resultItem in result)
                {
                    if (item.Split('\t')[0].Equals(resultItem))
                    {
                        isPlus = true;
                        break;
                    }
                }
                if (!isPlus)
                {
                    result.Add(item.Split('\t')[0]);
                }
            }
            // The basket variable is reused for the inventory lines. The same loop appends only
            // first fields not already collected from either file.
            basketList = GetItemAllList(inventoryFilePath) ?? new List<string>();
            foreach (string item in basketList)
            {
                bool isPlus = false;
                foreach (string resultItem in result)
                {
                    if (item.Split('\t')[0].Equals(resultItem))
                    {
                        isPlus = true;
                        break;
                    }
                }
                if (!isPlus)
                {
                    result.Add(item.Split('\t')[0]);
                }
            }
            return result;
        }

        public static void ErrorLog(string filePath, string functionName, string message)
        {
            // filePath names a directory. The file name is the current culture's short date with
            // hyphens removed, so all entries from one day go into one file.
            filePath = filePath + "\\" + DateTime.Now.ToShortDateString().Replace("-", "") + ".txt";

            // Each entry is a header line with the timestamp and function name, followed by the
            // message, and then a blank line from the extra CRLF appended below.
            string strItem = String.Format("<<----\t {0} : {1} \t---->>\r\n{2}\r\n", DateTime.Now, functionName, message);
            File.AppendAllText(filePath, strItem + "\r\n", Encoding.UTF8);
        }
    }
}
