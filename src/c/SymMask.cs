/*
 * Builds an 8-by-12 boolean mask from a 32-bit-per-pixel buffer by marking pixels whose first
 * three bytes are all 192, writes it as packed bits, and compares masks by content. SymMaskComp
 * supplies the content equality used by == and != and a hash for hashed collections.
 */
using System;
using System.Linq;
using static PABCSystem.PABCSystem;
using static PABCSystem_implementation______.PABCSystem_implementation______;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Microsoft.Win32;
using c;

namespace c
{
  public struct SymMask
  {
    public bool[,] mask;
    public static System.Drawing.Color fill = System.Drawing.Color.FromArgb(255, 192, 192, 192);
    public void Save(BinaryWriter bw)
    {
      // Bits fill each byte from the lowest upward, so the constructor's 96 cells give exactly 12
      // bytes with no partial byte left over.
      Byte B = 0;
      int i = 0;
      foreach (var b in PABCSystem_implementation______.PABCSystem_implementation______.ElementsByCol<bool>(mask))
      {
        if (b)
          B = (Byte)(B | 1 << i);
        i += 1;
        if (i == 8)
        {
          bw.Write(B);
          B = 0;
          i = 0;
        }
      }
      if (i != 0)
        bw.Write(B);
    }
    public unsafe SymMask(Int64 ptr_id, int stride)
    {
      mask = new bool[8, 12];
      for (Int32 row = 0; row <= 11; row++)
      {
        // Each row starts stride bytes after the previous one, pixels in a row are 4 bytes apart,
        // and the fourth byte of a pixel is never read.
        Int64 ptr = ptr_id;
        for (Int32 col = 0; col <= 7; col++)
        {
          mask[col, row] = *(Byte*)ptr == 192 && *(Byte*)(ptr + 1) == 192 && *(Byte*)(ptr + 2) == 192;
          ptr += 4;
        }
        ptr_id += stride;
      }
    }
    public static bool operator ==(SymMask a, SymMask b)
    {
      return new SymMaskComp().Equals(a, b);
    }
    public static bool operator !=(SymMask a, SymMask b)
    {
      return !(a == b);
    }
  }
  public class SymMaskComp: IEqualityComparer<SymMask>
  {
    public bool Equals(SymMask m1, SymMask m2)
    {
      return Enumerable.SequenceEqual(PABCSystem_implementation______.PABCSystem_implementation______.ElementsByRow<bool>(m1.mask), PABCSystem_implementation______.PABCSystem_implementation______.ElementsByRow<bool>(m2.mask));
    }
    public int GetHashCode(SymMask sm)
    {
      int st = 0;
      Int32 m = 1;
      foreach (var b in sm.mask)
      {
        if (b) st ^= m;
        m <<= 1;
        // After 32 shifts m becomes 0 and restarts at 1, so cells 0, 32 and 64 toggle the same
        // bit.
        if (m == 0) m = 1;
      }
      return st;
    }
  }
}
