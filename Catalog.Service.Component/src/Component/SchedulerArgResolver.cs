/*
 * Decodes the four-segment pipe-separated UTF-8 text written by SchedulerArgBuilder back into a
 * Guid and a SchedulerArg. It returns null when the segment count is not four.
 */
using System;
using System.IO;
using System.Text;
using Feather.Core;
using Feather.Messaging;

namespace Catalog.Service.Component
{
    public sealed class SchedulerArgResolver : IResolver<byte[], Tuple<Guid, SchedulerArg>>
    {
        public SchedulerArgResolver() { }

        public Tuple<Guid, SchedulerArg> Resolve(byte[] input)
        {
            string raw = Encoding.UTF8.GetString(input);

            // StringSplitOptions.None keeps empty segments, so a missing request time still leaves
            // four segments.
            string[] segments = raw.Split(new string[] { "|" }, StringSplitOptions.None);
            return Validate(segments) ? GetTuple(segments) : null;
        }

        public void Dispose() { }

        private bool Validate(string[] segments)
        {
            return null != segments && 4 == segments.Length;
        }

        private Tuple<Guid, SchedulerArg> GetTuple(string[] seg)
        {
            // Guid.Parse and int.Parse throw on malformed text and nothing here catches it;
            // Enum.ToObject accepts integers that name no enum member.
            Guid        uid = Guid.Parse(seg[0]);
            SchedulerType type = ToEnum<SchedulerType>(int.Parse(seg[1]));
            NetworkType network = ToEnum<NetworkType>(int.Parse(seg[3]));
            DateTime?   request = ToDate(seg[2]);
            return Tuple.Create(uid, SchedulerArg.New(type, network, request));
        }

        private DateTime? ToDate(string obj)
        {
            DateTime value;
            // An empty or unparsable time segment gives null instead of failing.
            if (DateTime.TryParse(obj, out value))
            {
                return value;
            }
            return null;
        }

        private TVal ToEnum<TVal>(int obj)
        {
            return (TVal)Enum.ToObject(typeof(TVal), obj);
        }
    }
}
