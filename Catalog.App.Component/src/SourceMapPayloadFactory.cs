/*
 * Encodes an (int, bool) pair as UTF-8 text of the form "number|flag". For example, (42, true)
 * gives the bytes of "42|True". CreateBuilder returns a new builder on each call.
 */
using Feather.Core;
using Feather.Messaging;
using System;
using System.IO.Compression;
using System.Text;

namespace Catalog.App.Component
{
    public static class SourceMapPayloadFactory
    {
        public static IBuilder<Tuple<int, bool>, byte[]> CreateBuilder()
        {
            return new SourceMapPayloadBuilder();
        }

        public static IResolver<byte[], Tuple<int, bool>> CreateResolver()
        {
            return new SourceMapPayloadResolver();
        }
    }

    #region >>> SourceMapPayload <<<
    internal sealed class SourceMapPayloadBuilder
        : IBuilder<Tuple<int, bool>, byte[]>, IDisposable
    {
        #region Constructor
        public SourceMapPayloadBuilder()
        {
        }
        #endregion

        #region Implementation
        public byte[] Build(Tuple<int, bool> input)
        {
            // bool formats as "True" or "False", and a null tuple throws NullReferenceException.
            return Encoding.UTF8.GetBytes(string.Format("{0}|{1}", input.Item1, input.Item2));
        }

        public void Dispose() { }
        #endregion
    }
    #endregion
}
