/*
 * Encodes a message id and a SchedulerArg as UTF-8 text of four pipe-separated segments. The
 * segments are the Guid, the scheduler type as an integer, the request time as yyyy-MM-dd HH:mm:ss
 * or empty, and the network type as an integer, which is the order SchedulerArgResolver reads
 * back.
 */
using System;
using System.Text;
using Feather.Core;
using Feather.Messaging;

namespace Catalog.Service.Component
{
    public sealed class SchedulerArgBuilder : IBuilder<Tuple<Guid, SchedulerArg>, byte[]>
    {
        private const string SEGMENT_DELIMITER = "|";

        public SchedulerArgBuilder() { }

        public byte[] Build(Tuple<Guid, SchedulerArg> input)
        {
            // A null input yields an empty byte array rather than an exception.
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

        private string GetPayloadString(Tuple<Guid, SchedulerArg> tuple)
        {
            // For example type 2, network 1 and no request time give the Guid followed by |2||1.
            return new StringBuilder()
                   .Append(tuple.Item1.ToString())          //retrieved uid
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
