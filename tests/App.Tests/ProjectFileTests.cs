using App;
using Xunit;

namespace App.Tests
{
    public class ProjectFileTests
    {
        [Fact]
        public void ChunksAreJoinedInOrderSkippingEmptyOnesAndCopiedOnAppend()
        {
            ByteChunkBuffer buffer = new ByteChunkBuffer();
            byte[] first = { 1, 2 };
            buffer.AppendChunk(first);
            buffer.AppendChunk(null);
            buffer.AppendChunk(new byte[0]);
            buffer.AppendChunk(new byte[] { 3 });
            first[0] = 9;
            Assert.Equal(3, buffer.TotalLength);
            Assert.Equal(new byte[] { 1, 2, 3 }, buffer.Data);
        }
    }
}
