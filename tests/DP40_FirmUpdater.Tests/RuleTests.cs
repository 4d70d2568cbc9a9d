/*
 * Device-free checks of Version and ProgramData.
 */
using System.Linq;
using Xunit;

namespace DP40_FirmUpdater.Tests
{
    public class RuleTests
    {
        [Fact]
        public void VersionComparesEachPartInTurn()
        {
            // Parts compare as numbers, not text. 1.10 is newer than 1.02 because 10 > 2, and
            // "Ver.1.2.0" equals "Ver.1.02.0000".
            var update = new Version("Ver.1.02.0000");
            Assert.True(update.IsNewer(new Version("Ver.1.01.0999")));
            Assert.True(update.IsNewer(new Version("Ver.0.99.9999")));
            Assert.False(update.IsNewer(new Version("Ver.1.02.0000")));
            Assert.False(update.IsNewer(new Version("Ver.1.02.0001")));
            Assert.False(update.IsNewer(new Version("Ver.2.00.0000")));
            Assert.True(update.IsOlder(new Version("Ver.1.10.0000")));
            Assert.True(update.IsEqual(new Version("Ver.1.2.0")));
        }

        /// <summary>
        /// Rejected forms: too few or too many parts, a non-digit part, no "Ver." prefix, or the
        /// boot loader's text.
        /// </summary>
        [Theory]
        [InlineData("Ver.1.02")]
        [InlineData("Ver.1.02.0000.1")]
        [InlineData("Ver.1.0x.0000")]
        [InlineData("1.02.0000")]
        [InlineData("(Running on Boot)")]
        public void VersionRejectsMalformedStrings(string version_str)
        {
            Assert.False(new Version(version_str).Valid);
        }

        [Fact]
        public void ProgramDataHoldsOnlyTheDataRecordsWithTheirChecksum()
        {
            var program = new ProgramData();
            Assert.Equal(2112, program.ByteCount);
            var bytes = program.Chunks(program.ByteCount).Single().ToList();
            // The byte cast wraps, so values run 0 to 255 and restart at 256.
            Assert.Equal(Enumerable.Range(0, 2112).Select(i => (byte)i), bytes);
            // The checksum cancels the byte sum modulo 65536.
            Assert.Equal(0, (bytes.Sum(x => x) + program.Checksum) & 0xffff);
            // Chunks of 2048 split 2112 bytes into 2048 and a 64-byte remainder.
            Assert.Equal(new[] { 2048, 64 }, program.Chunks(2048).Select(chunk => chunk.Count()));
        }
    }
}
