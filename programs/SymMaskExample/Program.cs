// Example of the glyph masks (c.SymMask): draws two glyphs in the fill colour into a pixel buffer in
// memory, builds their masks, saves one to a file and looks a freshly built mask up by its cells.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using c;

static class Program
{
    // Two 8×12 glyphs side by side; '#' is drawn in SymMask.fill, '.' in black.
    static readonly string[][] glyphs =
    {
        new[] { "........", "...##...", "..###...", ".####...", "...##...", "...##...", "...##...", "...##...", "...##...", ".######.", "........", "........" },
        new[] { "........", ".######.", ".##..##.", ".##..##.", ".##..##.", ".######.", ".##..##.", ".##..##.", ".##..##.", ".######.", "........", "........" },
    };
    const string names = "18";
    const int width = 16, height = 12, stride = width * 4;

    static int Main(string[] args)
    {
        var file = args.Length > 0 ? args[0] : "glyph.bin";
        var pixels = Marshal.AllocHGlobal(stride * height);
        try
        {
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    var channel = glyphs[x / 8][y][x % 8] == '#' ? SymMask.fill.R : (byte)0;
                    for (int i = 0; i < 3; i++) Marshal.WriteByte(pixels, y * stride + x * 4 + i, channel);
                    Marshal.WriteByte(pixels, y * stride + x * 4 + 3, 255);
                }

            var known = new Dictionary<SymMask, char>(new SymMaskComp());
            for (int g = 0; g < glyphs.Length; g++) known.Add(MaskAt(pixels, g), names[g]);

            using (var bw = new BinaryWriter(File.Create(file))) MaskAt(pixels, 0).Save(bw);
            Console.WriteLine($"saved the mask of '{names[0]}' to {file}: {BitConverter.ToString(File.ReadAllBytes(file))}");
            Console.WriteLine($"a freshly built mask of the second glyph is known as '{known[MaskAt(pixels, 1)]}'");
            return 0;
        }
        finally
        {
            Marshal.FreeHGlobal(pixels);
        }
    }

    static SymMask MaskAt(IntPtr pixels, int glyph) => new SymMask(pixels.ToInt64() + glyph * 8 * 4, stride);
}
