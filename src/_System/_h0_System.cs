/*
 * Defines a value type with a single case, whose case object is created lazily and shared, and
 * then sorts a ten-element BigInteger array in place with selection sort. The struct passes
 * equality, hashing and text on to its case object. Main fills the array, prints it, sorts it and
 * prints it again.
 */
using System;
using System.Numerics;
using System.Collections;
namespace _System {
  public struct __tuple_h0 {
    private Base___tuple_h0 _d;
    private static Base___tuple_h0 theDefault;
    public Base___tuple_h0 _D { get {
      // A default-constructed struct has a null _d, so _D falls back to the shared Default
      // instance. All such values therefore compare equal.
      if (_d == null) {
        _d = Default;
      }
      return _d; } }
    public __tuple_h0(Base___tuple_h0 d) { _d = d;
    }
    public static Base___tuple_h0 Default { get {
      if (theDefault == null) {
        theDefault = new __tuple_h0____hMake0();
      }
      return theDefault; } }
    public override bool Equals(object other) {
      if (other is __tuple_h0) {
        return _D.Equals((object)((__tuple_h0)other)._D); }
      return false;
    }
    public override int GetHashCode() {
      return this._D.GetHashCode();
    }
    public override string ToString() {
      return this._D.ToString();
    }
    public bool is____hMake0 { get {
      return this._D is __tuple_h0____hMake0; } }
    public static System.Collections.Generic.IEnumerable<__tuple_h0> AllSingletonConstructors {
      get {
        yield return new __tuple_h0(new __tuple_h0____hMake0());
      }
    }
  }
  public abstract class Base___tuple_h0 {
  }
  /// <summary>
  /// The one case of __tuple_h0; it has no fields, so all its values are equal.
  /// </summary>
  public class __tuple_h0____hMake0 : Base___tuple_h0 {
    public override bool Equals(object other) {
      return other is __tuple_h0____hMake0;
    }
    public override int GetHashCode() {
      return 0;
    }
  }
} // end of namespace _System
namespace __default {
  public class __default {
    public __default() {
      }
    public static void selectionSort(BigInteger[] A)
    {
      // Arrays of length 0 or 1 are already sorted, so they skip the loops.
      if (((new BigInteger((A).Length)) > (new BigInteger(1)))) {
        BigInteger i = BigInteger.Zero;
        BigInteger j = BigInteger.Zero;
        BigInteger minpos = i;
        // After pass i, positions 0..i hold the i+1 smallest values in ascending order.
        while ((i) < (new BigInteger((A).Length))) {
          j = (i) + (new BigInteger(1));
          minpos = i;
          while ((j) < (new BigInteger((A).Length))) {
            // The strict < keeps the first minimum found. In 4,8,8,3 the scan from index 0 settles
            // on the 3 at index 3.
            if (((A)[(int)((j))]) < ((A)[(int)((minpos))])) {
              minpos = j;
            }
            j = (j) + (new BigInteger(1));
          }
          // When minpos equals i, this swap changes nothing. The (int) casts stay in range because
          // every index is below Length.
          BigInteger tmp = (A)[(int)((i))];
          (A)[(int)((i))] = (A)[(int)((minpos))];
          (A)[(int)((minpos))] = tmp;
          i = (i) + (new BigInteger(1));
        }
      }
    }
    public static void Main()
    {
      BigInteger[] A = new BigInteger[10];
      (A)[0] = new BigInteger(4);
      (A)[1] = new BigInteger(8);
      (A)[2] = new BigInteger(8);
      (A)[3] = new BigInteger(3);
      (A)[4] = new BigInteger(5);
      (A)[5] = new BigInteger(10);
      (A)[6] = new BigInteger(9);
      (A)[7] = new BigInteger(9);
      (A)[8] = new BigInteger(4);
      (A)[9] = new BigInteger(7);
      System.Console.Write(Dafny.Sequence<char>.FromString("A = "));
      System.Console.Write(Dafny.Helpers.SeqFromArray<BigInteger>((A)));
      System.Console.Write(Dafny.Sequence<char>.FromString("\n"));
      // For the input 4,8,8,3,5,10,9,9,4,7, the array afterwards holds 3,4,4,5,7,8,8,9,9,10.
      __default.selectionSort((A));
      System.Console.Write(Dafny.Sequence<char>.FromString("A = "));
      System.Console.Write(Dafny.Helpers.SeqFromArray<BigInteger>((A)));
      System.Console.Write(Dafny.Sequence<char>.FromString("\n"));
    }
  } // end of class __default
} // end of namespace __default
