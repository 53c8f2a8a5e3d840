/*
 * Keeps catalogue item lists in text files, one tab-separated line per item, and answers queries
 * over them either by field equality or by line prefix. Every query rereads the file, and nothing
 * is kept between calls. Writers either append one line or rewrite the whole file. Duplicate
 * checking and removal use the same identity rule, equality of fields 0, 1 and 3, so AddItem and
 * RemoveItem treat the same lines as one item. Port and version reads turn lines into Port_Info
 * and VersionInfo objects by field position.
 */
using Catalog.Manager;
using Catalogue.Repository;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Catalogue.Manager
{
    /// <summary>
    /// Reads and writes tab-separated item lists as UTF-8 text, one entry per line.
    /// </summary>
    public class FileHandlerClass
    {
        #region EncData
        // 중복 체크
        public static bool CheckPreAddItem(string filePath, string item)
        {
            // A missing file means nothing is stored yet, so any item counts as new.
            if (new FileInfo(filePath).Exists)
            {
                // GetItemAllList has already dropped empty lines, so a blank line never reaches
                // the field indexing below.
                List<string> arrLine = GetItemAllList(filePath);

                // Both the stored line and the item need at least four tab fields, or the index
                // throws.
                if (arrLine.Where(e =>  e.Split('\t')[0].Equals(item.Split('\t')[0]) &&
                                                                e.Split('\t')[1].Equals(item.Split('\t')[1]) && 
                                                                e.Split('\t')[3].Equals(item.Split('\t')[3])).Count() > 0)
                {
                    return true;
                }
                return false;
            }
            return false;
        }
        // Enc 리스트 확인
        public static List<string> GetItemAllList(string filePath)
        {
            if (!new FileInfo(filePath).Exists)
            {
                return null;
            }
            // Only lines that are exactly empty are dropped; a line of spaces is kept. An absent
            // file gives null rather than an empty list, so callers must check before iterating.
            return File.ReadAllLines(filePath, Encoding.UTF8).ToList().Where(w => w.Equals("") == false).ToList();
        }
        #endregion

        // Product List 확인
        public static List<string> GetItemListForType(string filePath, string type)
        {
            // A null type or a missing file gives null, not an empty list.
            if (!new FileInfo(filePath).Exists || type == null)
            {
                return null;
            }

            List<string> arrLine = new List<string>();

            foreach (string varLine in File.ReadAllLines(filePath, Encoding.UTF8))
            {
                // This is an ordinal, case-sensitive prefix test. The type "ADRS" picks up both
                // "ADRS2" and "ADRS6" lines, and an empty type matches every line, blank ones
                // included.
                if (varLine.StartsWith(type, StringComparison.Ordinal))
                {
                    arrLine.Add(varLine);
                }
            }
            return arrLine;
        }

        /// <summary>
        /// "DIGITAL" and "PAPER" select lines by fixed prefixes; any other product gives an empty
        /// list, and a null product throws.
        /// </summary>
        public static List<string> GetItemListForProducts(string filePath, string product)
        {
            if (!new FileInfo(filePath).Exists)
            {
                return null;
            }

            List<string> arrLine = new List<string>();

            foreach (var varLine in File.ReadAllLines(filePath, Encoding.UTF8))
            {
                // Blank lines are skipped here because this reader gets its lines straight from
                // the file.
                if (!varLine.Equals(""))
                {
                    // The product is compared case-sensitively and again for each line, so
                    // "digital" yields an empty list.
                    if (product.Equals("DIGITAL"))
                    {
                        // The else-if chain adds a line at most once, even when more than one
                        // prefix fits it.
                        if (varLine.StartsWith("AVCS", StringComparison.Ordinal) == true)
                        {
                            arrLine.Add(varLine);
                        }
                        else if (varLine.StartsWith("ARCS", StringComparison.Ordinal) == true)
                        {
                            arrLine.Add(varLine);
                        }
                        else if (varLine.StartsWith("E_NP", StringComparison.Ordinal) == true)
                        {
                            arrLine.Add(varLine);
                        }
                        else if (varLine.StartsWith("ADP_TT", StringComparison.Ordinal) == true)
                        {
                            arrLine.Add(varLine);
                        }
                        else if (varLine.StartsWith("ADP_LIGHTS", StringComparison.Ordinal) == true)
                        {
                            arrLine.Add(varLine);
                        }
                        else if (varLine.StartsWith("ADRS1345", StringComparison.Ordinal))
                        {
                            arrLine.Add(varLine);
                        }
                        else if (varLine.StartsWith("ADRS2", StringComparison.Ordinal))
                        {
                            arrLine.Add(varLine);
                        }
                        else if (varLine.StartsWith("ADRS6", StringComparison.Ordinal))
                        {
                            arrLine.Add(varLine);
                        }
                        else if (varLine.StartsWith("KENC", StringComparison.Ordinal))
                        {
                            arrLine.Add(varLine);
                        }
                    }
                    else if (product.Equals("PAPER"))
                    {
                        if (varLine.StartsWith("KOREA", StringComparison.Ordinal))
                        {
                            arrLine.Add(varLine);
                        }
                        else if (varLine.StartsWith("ADMIRALTY", StringComparison.Ordinal))
                        {
                            arrLine.Add(varLine);
                        }
                        else if (varLine.StartsWith("JAPAN", StringComparison.Ordinal))
                        {
                            arrLine.Add(varLine);
                        }
                        else if (varLine.StartsWith("AUSTRALIA", StringComparison.Ordinal))
                        {
                            arrLine.Add(varLine);
                        }
                        else if (varLine.StartsWith("US", StringComparison.Ordinal))
                        {
                            // "US" also matches any line beginning with those two letters.
                            arrLine.Add(varLine);
                        }
                        else if (varLine.StartsWith("ASD", StringComparison.Ordinal))
                        {
                            arrLine.Add(varLine);
                        }
                        else if (varLine.StartsWith("ATT", StringComparison.Ordinal))
                        {
                            arrLine.Add(varLine);
                        }
                        else if (varLine.StartsWith("ALL", StringComparison.Ordinal))
                        {
                            arrLine.Add(varLine);
                        }
                        else if (varLine.StartsWith("ALRS", StringComparison.Ordinal))
                        {
                            arrLine.Add(varLine);
                        }
                    }
                }
            }
            return arrLine;
        }

        #region S-63 Call
        // Item 등록
        public static void AddItem(string filePath, string item)
        {
            if (!CheckPreAddItem(filePath, item))
            {
                // Each append ends with CRLF, so the next append starts on a fresh line. A
                // duplicate is only reported on the console, and the file is left unchanged.
                File.AppendAllText(filePath, item.ToString() + "\r\n", Encoding.UTF8);
            }
            else { Console.WriteLine("이미 등록 된 아이템입니다."); }
        }
        // Item 등록
        public static void AddItemAll(string filePath, List<string> itemList)
        {
            // The file is overwritten with the list minus its empty entries, so a list of empty
            // strings leaves an empty file.
            File.WriteAllLines(filePath, itemList.ToList().Where(w => w.Equals("") == false).ToList(), Encoding.UTF8);
        }
        // Items 수정
        public static void UpdateItems(string filePath, IEnumerable<string> updateItems)
        {
            // Unlike AddItemAll, entries are written as given, empty ones included.
            File.WriteAllLines(filePath, updateItems.ToArray(), Encoding.UTF8);
        }
        // Ship Version
        public static List<VersionInfo> ShipVersion(string filePath)
        {
            // A missing file gives an empty list here, where GetItemAllList would give null.
            if (new FileInfo(filePath).Exists)
            {
                List<VersionInfo> versionList = new List<VersionInfo>();
                // Each stored line needs at least five tab fields. Fields 0, 2 and 4 fill Name,
                // Version and DateStamp, and Code stays unset.
                List<string> arrLine = GetItemAllList(filePath);
                foreach (string varLine in arrLine)
                {
                    VersionInfo version = new VersionInfo();
                    version.Name = varLine.Split('\t')[0];
                    version.Version = varLine.Split('\t')[2];
                    version.DateStamp = varLine.Split('\t')[4];
                    versionList.Add(version);
                }
                return versionList;
            }
            else { return new List<VersionInfo>(); }
        }
        #endregion

        // AVCS Item 전체 삭제
        public static void RemoveItemAll(string filePath)
        {
            // A path still holding "{0}" has not been filled by Global.SetGlobalPath. It is left
            // alone rather than truncated or created as a file with that literal name.
            if (!filePath.Contains("{0}"))
                File.WriteAllText(filePath, "");
        }
        // AVCS Item 하나 삭제
        public static void RemoveItem(string filePath, string removeItem)
        {
            List<string> arrLine = GetItemAllList(filePath);

            // Every line that matches on fields 0, 1 and 3 is removed, so two identical stored
            // lines both go.
            if ( arrLine.RemoveAll(r => r.Split('\t')[0].Equals(removeItem.Split('\t')[0]) &&
                                                  r.Split('\t')[1].Equals(removeItem.Split('\t')[1]) &&
                                                  r.Split('\t')[3].Equals(removeItem.Split('\t')[3])) > 0)
            {
                // The file is rewritten only when something was removed. That rewrite also drops
                // any blank lines, since the list came from GetItemAllList.
                File.WriteAllLines(filePath, arrLine.ToArray(), Encoding.UTF8);
            }
        }
        // 아이템 리셋
        public static void ClearAllItem(string filePath)
        {
            List<string> itemList = new List<string>();
            // Writing an empty list leaves a zero-length file and creates the file if it is
            // absent.
            File.WriteAllLines(filePath, itemList);
        }
        // PortList 가져오기
        public static List<Port_Info> GetPortList(string filePath)
        {
            List<Port_Info> itemList = new List<Port_Info>();
            var lines = File.ReadAllLines(filePath, Encoding.UTF8);
            foreach (string line in lines)
            {
                string[] item = line.Split('\t');
                // Each line needs at least four tab fields, and any fields past the fourth are
                // ignored.
                itemList.Add(new Port_Info(item[0], item[1], item[2], item[3]));
            }
            return itemList;
        }
    }
}
