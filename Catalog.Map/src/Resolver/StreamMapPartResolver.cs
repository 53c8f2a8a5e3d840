/*
 * Base for resolvers that fill one map part from a binary stream. Resolve unpacks the part and
 * stream pair and calls the abstract overload with the stored header handler and logger, logging
 * then rethrowing failures. The helpers read fields in sequence from the stream's current
 * position, decoding integers and strings through one shared 1024-byte buffer.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Feather.Core;
using Feather.Core.Net;
using Feather.Messaging;

namespace Catalog.Map.Resolver
{
	public abstract class StreamMapPartResolver<TPart> : IResolver<Tuple<TPart, Stream>, TPart>, IDisposable
		where TPart : class
	{
		private readonly IMapMetadataHeader __info;
		private readonly ILogger __logger;
		/// <summary>
		/// Shared by NextInt16, NextInt32 and short strings, so one instance must not read on two
		/// threads at once.
		/// </summary>
		private readonly byte[] __buffer = new byte[1024];

		public StreamMapPartResolver(IMapMetadataHeader info, ILogger logger = null)
		{
			__info = info;
			__logger = logger;
		}

		public TPart Resolve(Tuple<TPart, Stream> input)
		{
			try
			{
				return Resolve(input.Item2, input.Item1, __info, __logger);
			}
			catch (Exception e)
			{
				if(null != __logger)
					__logger.Exception(e.StackTrace);
				throw e;
			}
		}

		protected abstract TPart Resolve(
			Stream input, TPart output, IMapMetadataHeader info, ILogger logger = null);

		public void Dispose()
		{
			Dispose(true);
		}

		protected abstract void Dispose(bool disposing);

		protected StreamMapPartResolver<TPart> Skip(Stream input, int count)
		{
			input.Seek(count, SeekOrigin.Current);
			return this;
		}

		protected StreamMapPartResolver<TPart> SkipByte(Stream input)
		{
			return Skip(input, 1);
		}

		protected StreamMapPartResolver<TPart> SkipInt32(Stream input)
		{
			return Skip(input, 4);
		}

		protected StreamMapPartResolver<TPart> SkipString(Stream input)
		{
			NextString(input);
			return this;
		}

		protected IEnumerable<byte> NextBytes(Stream input, int count)
		{
			var result = new byte[count];
			input.Read(result, 0, count);
			return result;
		}

		protected string NextString(Stream input)
		{
			// Strings are an Int32 length followed by that many UTF-8 bytes; bytes 03 00 00 00 61
			// 62 63 give "abc" on a little-endian machine, since BitConverter uses the machine's
			// byte order.
			return NextString(input, NextInt32(input));
		}

		protected string NextString(Stream input, int count)
		{
			// On seekable streams a negative length or one past the remaining bytes throws; if the
			// stream ends early, the string holds only the bytes read.
			if(count < 0 || (input.CanSeek && count > input.Length - input.Position))
				throw new InvalidDataException(string.Format("Invalid string length {0}", count));
			var buffer = count <= __buffer.Length ? __buffer : new byte[count];
			var read = 0;
			while(read < count)
			{
				var n = input.Read(buffer, read, count - read);
				if(n <= 0) break;
				read += n;
			}
			return System.Text.Encoding.UTF8.GetString(buffer, 0, read);
		}

		protected char NextChar(Stream input)
		{
			return Convert.ToChar(NextByte(input));
		}

		protected Int16 NextInt16(Stream input)
		{
			input.Read(__buffer, 0, 2);
			return BitConverter.ToInt16(__buffer, 0);
		}

		protected StreamMapPartResolver<TPart> Seek(Stream input, int offset)
		{
			// Unlike Skip, this does nothing on a non-seekable stream.
			if(input.CanSeek)
				input.Seek(offset, SeekOrigin.Current);
			return this;
		}

		protected byte NextByte(Stream input)
		{
			// At end of stream ReadByte returns -1, which Convert.ToByte rejects with an
			// OverflowException.
			return Convert.ToByte(input.ReadByte());
		}

		protected Int32 NextInt32(Stream input)
		{
			input.Read(__buffer, 0, 4);
			return BitConverter.ToInt32(__buffer, 0);
		}
	}
}
