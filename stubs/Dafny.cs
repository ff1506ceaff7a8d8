// Stand-in for the two members of Dafny's runtime library that the selection sort program calls
// (NuGet serves no runtime package, only the compiler as a tool): a sequence that prints itself.
namespace Dafny
{
    public class Sequence<T>
    {
        readonly T[] elements;

        internal Sequence(T[] elements) { this.elements = elements; }

        public static Sequence<char> FromString(string s) => new Sequence<char>(s.ToCharArray());

        /// <summary>
        /// A sequence of characters prints as its text, any other as its elements separated by ", ".
        /// </summary>
        public override string ToString() =>
            elements is char[] chars ? new string(chars) : string.Join(", ", elements);
    }

    public static class Helpers
    {
        public static Sequence<T> SeqFromArray<T>(T[] a) => new Sequence<T>((T[])a.Clone());
    }
}
