/*
 * Decodes a byte payload as UTF-8 text split on "|" into a sequence number and a flag. "12|true"
 * gives (12, true) and a single "7" gives (7, false). Any other number of parts, an unparsable
 * single part, or a decoding failure gives (-1, false).
 */
using System;
using System.IO.Compression;
using System.Linq;
using System.Linq.Expressions;
using System.Security.Cryptography;
using System.Text;

using Ionic.Zip;
using Feather.Messaging;
using Catalog.Service;

namespace Catalog.App.Component
{
    internal sealed class SourceMapPayloadResolver : IResolver<byte[], Tuple<Int32, bool>>
    {
        #region Constructor

        public SourceMapPayloadResolver() {}

        #endregion Constructor

        #region IResolver<byte[], Tuple<Int32, bool>> 

        public Tuple<Int32, bool> Resolve(byte[] input) {
            try {
                string[] split = Encoding.UTF8.GetString(input).Split('|');

                if (2 == split.Length) {
                    int value;

                    // In the two-part form each half falls back on its own: "x|true" gives (-1,
                    // true) and "12|yes" gives (12, false).
                    int seq = (int.TryParse(split.ElementAt(0), out value)) ? value : -1;
                    bool self = bool.TryParse(split.ElementAt(1), out bool sel) ? sel : false;

                    return (new Tuple<Int32, bool>(seq, self));
                } 
                
                if (1 == split.Length) { /* against with previous */
                    // Unlike the two-part form this parse throws on bad text. An empty payload
                    // splits into one empty part, and the catch below turns it into (-1, false).
                    int seq = (int)int.Parse(split.ElementAt(0));

                    return (new Tuple<Int32, bool>(seq, false));
                }

                return (new Tuple<Int32, bool>(-1, false));
            } catch (Exception) {
                return (new Tuple<Int32, bool>(-1, false));
            }
        }

        public void Dispose() {}

        #endregion IResolver<byte[], Tuple<Int32, bool>>
    }
}
