/*
 * Builds glyph masks from pinned byte arrays laid out as 8×12 blocks of 4-byte pixels. The tests
 * check the saved bytes of a known pattern and that SymMaskComp compares and hashes masks by their
 * cells. The file joins the "Console" collection, so it never runs alongside the other tests in
 * that collection.
 */
using System.IO;
using System.Runtime.InteropServices;
using c;
using Xunit;

namespace Games.Tests
{
    [Collection("Console")]
    public class SymMaskTests
    {
        /// <summary>
        /// An 8×12 block of 4-byte pixels; the cells for which lit(col, row) holds get the fill colour.
        /// </summary>
        static byte[] Pixels(System.Func<int, int, bool> lit)
        {
            var pixels = new byte[8 * 12 * 4];
            for (int row = 0; row < 12; row++)
                for (int col = 0; col < 8; col++)
                    for (int i = 0; i < 3; i++)
                        pixels[(row * 8 + col) * 4 + i] = lit(col, row) ? (byte)192 : (byte)(i == 2 ? 192 : 0);
            return pixels;
        }

        static SymMask Mask(byte[] pixels)
        {
            // Pinning keeps the array's address fixed while the constructor reads from it. The
            // handle is freed as soon as the constructor returns, and the masks are used after
            // that.
            var handle = GCHandle.Alloc(pixels, GCHandleType.Pinned);
            try { return new SymMask(handle.AddrOfPinnedObject().ToInt64(), 8 * 4); }
            finally { handle.Free(); }
        }

        [Fact]
        public void AKnownPatternSavesToTwelveBytes()
        {
            var stream = new MemoryStream();
            // One lit cell per row, at col = row % 8.
            Mask(Pixels((col, row) => col == row % 8)).Save(new BinaryWriter(stream));
            // Each of the 12 rows gives one byte with the bit of its lit column set, lowest bit
            // for column 0: rows 0 to 7 give 1 to 128, and rows 8 to 11 repeat 1 to 8.
            Assert.Equal(new byte[] { 1, 2, 4, 8, 16, 32, 64, 128, 1, 2, 4, 8 }, stream.ToArray());
        }

        [Fact]
        public void MasksCompareByTheirCells()
        {
            var comp = new SymMaskComp();
            var pixels = Pixels((col, row) => (col + row) % 3 == 0);
            // a and b are built separately from the same pixels; other has a different pattern.
            SymMask a = Mask(pixels), b = Mask(pixels), other = Mask(Pixels((col, row) => (col + row) % 3 == 1));
            Assert.True(comp.Equals(a, b));
            Assert.Equal(comp.GetHashCode(a), comp.GetHashCode(b));
            Assert.False(comp.Equals(a, other));
        }
    }
}
