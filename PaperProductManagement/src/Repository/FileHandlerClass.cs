using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace PaperProductManagement.Repository
{
    /// <summary>
    /// The tab-separated UTF-8 list files (on-board list, basket): one item a line, matched by
    /// fields 0, 1 and 3 (type, product number, scale). The same rules as the other programs'
    /// FileHandlerClass (UpdateWizard, Catalogue).
    /// </summary>
    public class FileHandlerClass
    {
        /// <summary>The non-empty lines of the file, or null when the file does not exist.</summary>
        public static List<string> GetItemAllList(string filePath)
        {
            if (!File.Exists(filePath))
            {
                return null;
            }

            return File.ReadAllLines(filePath, Encoding.UTF8).Where(line => !line.Equals("")).ToList();
        }

        /// <summary>Appends the item unless a line with the same fields 0, 1 and 3 is there.</summary>
        public static void AddItem(string filePath, string item)
        {
            if (!CheckPreAddItem(filePath, item))
            {
                File.AppendAllText(filePath, item + "\r\n", Encoding.UTF8);
            }
        }

        /// <summary>Removes the lines with the item's fields 0, 1 and 3; the file must exist.</summary>
        public static void RemoveItem(string filePath, string removeItem)
        {
            List<string> items = GetItemAllList(filePath);
            string[] remove = removeItem.Split('\t');
            if (items.RemoveAll(r => SameItem(r.Split('\t'), remove)) > 0)
            {
                File.WriteAllLines(filePath, items.ToArray(), Encoding.UTF8);
            }
        }

        /// <summary>Replaces the whole file with the given lines.</summary>
        public static void UpdateItems(string filePath, IEnumerable<string> updateItems)
        {
            File.WriteAllLines(filePath, updateItems.ToArray(), Encoding.UTF8);
        }

        private static bool CheckPreAddItem(string filePath, string item)
        {
            List<string> items = GetItemAllList(filePath);
            string[] fields = item.Split('\t');
            return items != null && items.Any(e => SameItem(e.Split('\t'), fields));
        }

        private static bool SameItem(string[] a, string[] b)
        {
            return a[0].Equals(b[0]) && a[1].Equals(b[1]) && a[3].Equals(b[3]);
        }
    }
}
