/*
 * Encodes a list of ids and a SchedulerArg as UTF-8 text in the same four-segment pipe-separated
 * layout as SchedulerArgBuilder, except that the first segment holds the ids joined by commas.
 * SchedulerArgsStringResolver reads it back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Feather.Messaging;

namespace Catalog.Service.Component
{
    public sealed class SchedulerArgStringBuilder : IBuilder<Tuple<IEnumerable<string>, SchedulerArg>, Byte[]>
    {
        private const string SEGMENT_DELIMITER = "|";

        public SchedulerArgStringBuilder() { }

        public byte[] Build(Tuple<IEnumerable<string>, SchedulerArg> input)
        {
            if (null == input)
            {
                return new byte[0];
            }

            return Encoding.UTF8.GetBytes(GetPayloadString(input));
        }

        public void Dispose() { }

        private string GetTimeString(DateTime? value)
        {
            if (!value.HasValue)
            {
                return string.Empty;
            }

            return value.Value.ToString("yyyy-MM-dd HH:mm:ss");
        }

        private string GetArrayString(IEnumerable<string> args)
        {
            // An empty list gives an empty first segment, while a null list makes string.Join
            // throw ArgumentNullException.
            return string.Join(",", args);
        }

        private string GetPayloadString(Tuple<IEnumerable<string>, SchedulerArg> tuple)
        {
            // For example ids a and b with type 1, no request time and network 0 give a,b|1||0.
            return new StringBuilder()
                   .Append(GetArrayString(tuple.Item1))     //retrieved uids
                   .Append(SEGMENT_DELIMITER)
                   .Append((int)tuple.Item2.Type)
                   .Append(SEGMENT_DELIMITER)
                   .Append(GetTimeString(tuple.Item2.RequestTime))
                   .Append(SEGMENT_DELIMITER)
                   .Append((int)tuple.Item2.Network)
                   .ToString()
            ;
        }
    }
}
