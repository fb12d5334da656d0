// Stand-in for Odin's Sirenix.Utilities: the one LINQ helper the game calls.
using System.Collections.Generic;
using System.Linq;

namespace Sirenix.Utilities
{
    public static class LinqExtensions
    {
        public static IEnumerable<T> AppendWith<T>(this IEnumerable<T> source, IEnumerable<T> append) => source.Concat(append);
    }
}
