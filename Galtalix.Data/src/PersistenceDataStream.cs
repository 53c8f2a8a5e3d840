/*
 * Turns the rows of an IDataReader into a read-only stream of UTF-8 text, one line per row, with
 * column values joined by "||". Each Read either starts a new row or continues the bytes left over
 * from the previous row. Starting a row takes the next row from the reader and copies up to count
 * bytes of it, and a single call never spans two rows. __current and __offset carry an unfinished
 * row between calls, and Length grows by each row's byte count as rows are fetched.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;

namespace Galtalix.Data
{
    public sealed class PersistenceDataStream
        : Stream
    {
        private readonly IDataReader __r;
        private byte[] __current;
        private long __len;
        /// <summary>
        /// -1 means no partial row is pending; otherwise it is the index of the next unread byte in
        /// __current.
        /// </summary>
        private int __offset = -1;

        public PersistenceDataStream(IDataReader reader)
        {
            this.__r = reader;
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            if (-1 == __offset)
            {
                // A fresh iterator is made on each call, but it reads from the shared reader, so
                // element 0 is the next unread row. An exhausted reader yields a default segment
                // with a null array, and returning 0 signals end of stream.
                ArraySegment<byte> segment = R().ElementAtOrDefault(0);
                if (null == segment.Array)
                {
                    return 0;
                }

                if (buffer.Length - offset < count)
                {
                    throw new IndexOutOfRangeException();
                }

                byte[] array = null;
                array = segment.Array.Take<byte>(count).ToArray<byte>();
                array.CopyTo(buffer, offset);
                __current = segment.Array;
                // If the whole row fit, the next call starts a new row. For example, a 30-byte row
                // read with count 16 copies 16 bytes and leaves __offset at 16.
                __offset =  (count >= segment.Count) ? -1 : count;
                __len = __len + segment.Count;

                return array.Length; 
            }
            else
            {
                int initial = (__offset);
                // This is the index of the last byte the call would cover. In the example, count
                // 16 covers 16 to 31, past the last byte at 29, so the call copies 14 bytes and
                // finishes the row.
                int last    = (__offset + count - 1);
                if (!(initial < __current.Count()))
                {
                    throw new IndexOutOfRangeException();
                }

                byte[] array = null;
                array = __current.Skip(initial).Take(count).ToArray<byte>();
                array.CopyTo(buffer, offset);

                if (!(last < __current.Count()))
                {
                    __offset  = -1;
                    __current = null;
                }
                else
                {
                    __offset = last + 1;
                }

                return array.Count();
            }
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            // Seeking is not supported: Seek and Position report -1, and writes to Position are
            // ignored.
            return -1;
        }

        public override void SetLength(long value)
        {
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
        }

        public override void Flush()
        {
        }

        #region Private methods

        /// <summary>
        /// Disposing the stream also disposes the reader it was given.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (null != __r)
            {
                __r.Dispose();
            }

            base.Dispose(disposing);
        }

        private IEnumerable<ArraySegment<byte>> R()
        {
            while (__r.Read())
            {
                StringBuilder str = new StringBuilder();
                for (int col = 0; col < __r.FieldCount; col++)
                {
                    if (__r.IsDBNull(col))
                    {
                        // A null value adds nothing, which leaves an empty field between
                        // separators.
                        str.Append(string.Empty);
                    }
                    else
                    {
                        str.Append(__r.GetValue(col).ToString());
                    }

                    // Appends the separator after every column but the last, so with 3 columns,
                    // columns 0 and 1 get it. With one column Math.Max keeps the bound at 0, so
                    // the separator follows that single column too.
                    if (col <= Math.Max(0, __r.FieldCount - 2))
                    {
                        str.Append(@"||");
                    }
                }

                str.Append(Environment.NewLine);

                yield return new ArraySegment<byte>(Encoding.UTF8.GetBytes(str.ToString()));
            }
        }

        #endregion

        public override bool CanRead
        {
            get { return true; }
        }

        public override bool CanSeek
        {
            get { return false; }
        }

        public override bool CanWrite
        {
            get { return false; }
        }

        public override long Length
        {
            // Counts only the bytes of rows fetched so far, not the total the reader will produce.
            get { return __len; }
        }

        public override long Position
        {
            get
            {
                return -1;
            }
            set
            {}
        }
    }
}
