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

        [Theory]
        [InlineData(0)]
        [InlineData(1136)]
        [InlineData(-2)]
        [InlineData(int.MaxValue)]
        public void IntegersTakeSixteenBytesAndReadBack(int value)
        {
            byte[] bytes = CodeFormatter.IntToBytes(value);
            Assert.Equal(16, bytes.Length);
            Assert.Equal(value, CodeFormatter.BytesToInt(bytes));
        }

        [Fact]
        public void PictureIdsAreUpperCaseHexOfTheMd5AndHexReadsBack()
        {
            byte[] md5 = CodeFormatter.ComputeMd5(System.Text.Encoding.ASCII.GetBytes("abc"));
            Assert.Equal("900150983CD24FB0D6963F7D28E17F72", CodeFormatter.ToHexString(md5));
            Assert.Equal(md5, CodeFormatter.HexToBytes(CodeFormatter.ToHexString(md5)));
        }

        [Fact]
        public void ByteRangesCompareOnlyWhenTheyFitAndMatch()
        {
            byte[] marker = CodeFormatter.HexToBytes("883623BD");
            byte[] file = { 0x88, 0x36, 0x23, 0xBD, 7 };
            Assert.True(CodeFormatter.BytesEqual(marker, 0, 4, file, 0, 4));
            Assert.False(CodeFormatter.BytesEqual(marker, 0, 4, file, 1, 4));
            Assert.False(CodeFormatter.BytesEqual(marker, 0, 4, new byte[] { 0x88 }, 0, 4));
            Assert.Equal(new byte[] { 0x23, 0xBD }, CodeFormatter.SubArray(file, 2, 2));
        }
    }
}
