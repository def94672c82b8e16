/*
 * Collects byte arrays in arrival order and joins them into one array on request. AppendChunk
 * keeps its own copy of each chunk, so later writes to the caller's array do not change the
 * buffer. TotalLength sums the stored lengths, and Data copies every chunk in order into a new
 * array of that size.
 */
using System;
using System.Collections.Generic;

namespace App
{
    class ByteChunkBuffer
    {
        private List<byte[]> chunks;
        public ByteChunkBuffer()
        {
            chunks = new List<byte[]>();
        }
        public void AppendChunk(byte[] chunk)
        {
            // Null and empty chunks are dropped without error, so they never count toward
            // TotalLength.
            if (chunk != null &&
                chunk.Length > 0)
            {
                byte[] copy =
                    new byte[chunk.Length];
                Array.Copy(chunk
                    , copy,
                    chunk.Length);
                chunks.Add(copy);
            }
        }
        public int TotalLength
        {
            get
            {
                int length = 0;
                foreach (byte[] chunk in chunks)
                {
                    length += chunk.Length;
                }
                return length;
            }
        }
        public byte[] Data
        {
            get
            {
                // Each read builds a fresh array; chunks of 3 and 5 bytes yield 8 bytes, with the
                // second chunk starting at offset 3.
                byte[] ret = new byte[TotalLength];
                int pos = 0;
                foreach (byte[] chunk in chunks)
                {
                    Array.Copy(chunk, 0, ret, pos, chunk.Length);
                    pos += chunk.Length;
                }
                return ret;
            }
        }
    }
}
