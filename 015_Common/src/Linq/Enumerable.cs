using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Jalvirio.Fdm.Common.BusinessEntities.Linq
{
    /// <summary>
    ///     Provides an implementation of IEnumerable[T] on the Compact Framework due to its absence in the core
    ///     library. Provision of this core library as extension method.
    /// </summary>
    public static class Enumerable
    {
        /// <summary>
        ///     The default bool selection function.
        /// </summary>
        /// <typeparam name = "T">Sequence type.</typeparam>
        /// <param name = "input">Input object.</param>
        /// <returns>Result of the condition.</returns>
        public delegate bool BoolFunc<T>(T input);

        /// <summary>
        ///     The default selection function.
        /// </summary>
        /// <typeparam name = "O">Output type.</typeparam>
        /// <typeparam name = "T">Input type.</typeparam>
        /// <param name = "input">Input object.</param>
        /// <returns>Output.</returns>
        public delegate O SelectFunc<O, T>(T input);

        /// <summary>
        ///     The default void selection function.
        /// </summary>
        /// <typeparam name = "T">Input type.</typeparam>
        /// <param name = "input">Input object.</param>
        public delegate void VoidFunc<T>(T input);

        public static IEnumerable<TResult> Empty<TResult>()
        {
            return EmptyEnumerable<TResult>.Instance;
        }

        /// <summary>
        ///     Determines whether all elements match the <paramref name = "selector" />.
        /// </summary>
        /// <typeparam name = "T">Sequence type.</typeparam>
        /// <param name = "input">Input objects.</param>
        /// <param name = "selector">Selection function.</param>
        /// <returns>True if all elements match.</returns>
        public static bool All<T>(this IEnumerable<T> input, BoolFunc<T> selector)
        {
            foreach (T element in input)
            {
                if (!selector(element))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        ///     Determines whether any element matches the <paramref name = "selector" />.
        /// </summary>
        /// <typeparam name = "T"></typeparam>
        /// <param name = "input"></param>
        /// <param name = "selector"></param>
        public static bool Any<T>(this IEnumerable<T> input, BoolFunc<T> selector)
        {
            foreach (T element in input)
            {
                if (selector(element))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        ///     Casts into an IEnumerable
        /// </summary>
        /// <typeparam name = "T">Sequence type.</typeparam>
        /// <param name = "input">Input objects.</param>
        /// <returns>Objects of the input cast to <typeparamref name = "T" />.</returns>
        public static IEnumerable<T> Cast<T>(this IEnumerable input)
        {
            foreach (var obj in input)
            {
                yield return (T)obj;
            }
        }

        /// <summary>
        ///     Count all found elements.
        /// </summary>
        /// <typeparam name = "T">Sequence type.</typeparam>
        /// <param name = "input">Input objects.</param>
        /// <returns>Number of elements.</returns>
        public static int Count<T>(this IEnumerable<T> input)
        {
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }

            if (input is ICollection<T>)
            {
                return ((ICollection<T>)input).Count;
            }
            else
            {
                int result = 0;
                using (IEnumerator<T> enumerator = input.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        result = checked(result + 1);
                    }
                }

                return result;
            }
        }

        /// <summary>
        ///     Returns all distinct objects present in <paramref name = "input" />.
        /// </summary>
        /// <typeparam name = "T">Sequence type.</typeparam>
        /// <param name = "input">Input objects.</param>
        /// <returns>Distinct objects of the input.</returns>
        public static IEnumerable<T> Distinct<T>(this IEnumerable<T> input)
        {
            return Distinct(input, EqualityComparer<T>.Default);
        }

        /// <summary>
        ///     Returns all distinct objects present in <paramref name = "input" />.
        /// </summary>
        /// <typeparam name = "T">Sequence type.</typeparam>
        /// <param name = "input">Input objects.</param>
        /// <param name="comparer"></param>
        /// <returns>Distinct objects of the input.</returns>
        public static IEnumerable<T> Distinct<T>(this IEnumerable<T> input, IEqualityComparer<T> comparer)
        {
            var resultDictionary = new Dictionary<T, bool>(comparer);
            var resultList = new List<T>();
            bool hasNull = false;

            foreach (T element in input)
            {
                if (element == null)
                {
                    if (!hasNull)
                    {
                        hasNull = true;
                        resultList.Add(element);
                    }
                }
                else if (!resultDictionary.ContainsKey(element))
                {
                    resultDictionary.Add(element, false);
                    resultList.Add(element);
                }
            }

            return resultList;
        }

        /// <summary>
        ///     Returns the first found element, throws exception if no elements were found.
        /// </summary>
        /// <typeparam name = "T">Sequence type.</typeparam>
        /// <param name = "input">Input objects.</param>
        /// <returns>First element.</returns>
        public static T First<T>(this IEnumerable<T> input)
        {
            foreach (T element in input)
            {
                return element;
            }

            throw new InvalidOperationException("Sequence contains no element.");
        }

        /// <summary>
        ///     Returns the first found element, throws exception if no elements were found.
        /// </summary>
        /// <typeparam name = "T">Sequence type.</typeparam>
        /// <param name = "input">Input objects.</param>
        /// <param name="selector"></param>
        /// <returns>First element.</returns>
        public static T First<T>(this IEnumerable<T> input, BoolFunc<T> selector)
        {
            foreach (T element in input)
            {
                if (selector(element))
                {
                    return element;
                }
            }

            throw new InvalidOperationException("Sequence contains no element with the given condition.");
        }

        /// <summary>
        ///     Returns the first found element, returns the default element if none were found.
        /// </summary>
        /// <typeparam name = "T">Sequence type.</typeparam>
        /// <param name = "input">Input objects.</param>
        /// <returns>First element.</returns>
        public static T FirstOrDefault<T>(this IEnumerable<T> input)
        {
            foreach (T element in input)
            {
                return element;
            }

            return default(T);
        }

        /// <summary>
        ///     Returns the first found element, returns the default element if none were found.
        /// </summary>
        /// <typeparam name = "T">Sequence type.</typeparam>
        /// <param name = "input">Input objects.</param>
        /// <returns>First element.</returns>
        public static T FirstOrDefault<T>(this IEnumerable<T> input, BoolFunc<T> selector)
        {
            foreach (T element in input)
            {
                if (selector(element))
                {
                    return element;
                }
            }

            return default(T);
        }

        /// <summary>
        ///     Executes the given function for each element in the input.
        /// </summary>
        /// <typeparam name = "T">Sequence type.</typeparam>
        /// <param name = "input">Input objects.</param>
        /// <param name="action"></param>
        public static void ForEach<T>(this IEnumerable<T> input, VoidFunc<T> action)
        {
            foreach (T element in input)
            {
                action(element);
            }
        }

        /// <summary>
        ///     Groups the input using the <paramref name = "select" /> delegate applied to each input element.
        /// </summary>
        /// <typeparam name = "TSource">Input sequence type.</typeparam>
        /// <typeparam name = "TKey">Result sequence type.</typeparam>
        /// <param name = "input">Input objects.</param>
        /// <param name="select"></param>
        /// <returns>Grouped elements.</returns>
        public static IEnumerable<IGrouping<TKey, TSource>> GroupBy<TSource, TKey>(this IEnumerable<TSource> input,
            SelectFunc<TKey, TSource> select)
        {
            return GroupBy(input, select, EqualityComparer<TKey>.Default);
        }

        /// <summary>
        ///     Groups the input using the <paramref name = "select" /> delegate applied to each input element.
        /// </summary>
        /// <typeparam name = "TSource">Input sequence type.</typeparam>
        /// <typeparam name = "TKey">Result sequence type.</typeparam>
        /// <param name = "input">Input objects.</param>
        /// <param name="select"></param>
        /// <param name="comparer"></param>
        /// <returns>Grouped elements.</returns>
        public static IEnumerable<IGrouping<TKey, TSource>> GroupBy<TSource, TKey>(this IEnumerable<TSource> input,
            SelectFunc<TKey, TSource> select, IEqualityComparer<TKey> comparer)
        {
            var result = new Dictionary<TKey, IGrouping<TKey, TSource>>(comparer);
            var groups = new List<IGrouping<TKey, TSource>>();
            IGrouping<TKey, TSource> nullGroup = null;

            foreach (TSource element in input)
            {
                TKey key = select(element);

                IGrouping<TKey, TSource> group;

                if (key == null)
                {
                    if (nullGroup == null)
                    {
                        var newNullGroup = new Grouping<TKey, TSource>();
                        newNullGroup.Key = key;
                        nullGroup = newNullGroup;
                        groups.Add(nullGroup);
                    }

                    ((Grouping<TKey, TSource>)nullGroup).Add(element);
                }
                else if (result.TryGetValue(key, out group))
                {
                    ((Grouping<TKey, TSource>)group).Add(element);
                }
                else
                {
                    var newGroup = new Grouping<TKey, TSource>();
                    newGroup.Key = key;
                    newGroup.Add(element);

                    result.Add(key, newGroup);
                    groups.Add(newGroup);
                }
            }

            return groups;
        }

        /// <summary>
        ///     Returns the minimum value of the input int array.
        /// </summary>
        /// <param name = "source">Array of integers</param>
        /// <returns></returns>
        public static int Min(this IEnumerable<int> source)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            int value = 0;
            bool hasValue = false;

            foreach (int element in source)
            {
                if (hasValue)
                {
                    if (element < value)
                    {
                        value = element;
                    }
                }
                else
                {
                    value = element;
                    hasValue = true;
                }
            }


            if (hasValue)
            {
                return value;
            }

            throw new InvalidOperationException("Source contains no elements");
        }

        /// <summary>
        /// Determines wether two sequences are equal. This is not a core library implementation.
        /// </summary>
        /// <typeparam name="TIn"></typeparam>
        /// <param name="first"></param>
        /// <param name="second"></param>
        /// <returns></returns>
        public static bool SequenceEqual<TIn>(this IEnumerable<TIn> first, IEnumerable<TIn> second)
        {
            using (var firstEnumerator = first.GetEnumerator())
            {
                using (var secondEnumerator = second.GetEnumerator())
                {
                    while (firstEnumerator.MoveNext())
                    {
                        if (!secondEnumerator.MoveNext() || !Equals(firstEnumerator.Current, secondEnumerator.Current))
                        {
                            return false;
                        }
                    }

                    return !secondEnumerator.MoveNext();
                }
            }
        }

        /// <summary>
        ///     Projects each element of the input using <paramref name = "select" />.
        /// </summary>
        /// <typeparam name = "T">Sequence type.</typeparam>
        /// <param name = "input">Input objects.</param>
        /// <param name="select"></param>
        /// <returns>Projected objects.</returns>
        public static IEnumerable<TOut> Select<TOut, TIn>(this IEnumerable<TIn> input, SelectFunc<TOut, TIn> select)
        {
            foreach (TIn element in input)
            {
                yield return select(element);
            }
        }

        /// <summary>
        ///     Flattens the input.
        /// </summary>
        /// <typeparam name = "TOut">Flatted output collection.</typeparam>
        /// <typeparam name = "TIn">Input collection.</typeparam>
        /// <param name = "input">Input collection to flatten.</param>
        /// <param name="select"></param>
        /// <returns>Flattened collection.</returns>
        public static IEnumerable<TOut> SelectMany<TOut, TIn>(this IEnumerable<TIn> input,
            SelectFunc<IEnumerable<TOut>, TIn> select)
        {
            // here we iterate the top level collection
            foreach (TIn t in input)
            {
                // get the sub level collection
                IEnumerable<TOut> sub = select(t);

                // here we iterate the sub level objects
                foreach (TOut t1 in sub)
                {
                    yield return t1;
                }
            }
        }

        /// <summary>
        ///     Returns the single object, or throws an exception is multiple are found.
        /// </summary>
        /// <typeparam name = "T">Sequence type.</typeparam>
        /// <param name = "input">Input objects.</param>
        /// <returns>The single element.</returns>
        public static T Single<T>(this IEnumerable<T> input)
        {
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }

            var asList = input as IList<T>;
            if (asList != null)
            {
                switch (asList.Count)
                {
                    case 0:
                        throw new InvalidOperationException("Sequence contains no element.");
                    case 1:
                        return asList[0];
                }
            }
            else
            {
                using (IEnumerator<T> enumerator = input.GetEnumerator())
                {
                    if (!enumerator.MoveNext())
                    {
                        throw new InvalidOperationException("Sequence contains no element.");
                    }

                    T result = enumerator.Current;

                    if (!enumerator.MoveNext())
                    {
                        return result;
                    }
                }
            }

            throw new InvalidOperationException("Sequence contains more than one element.");
        }

        /// <summary>
        ///     Converts the <paramref name = "input" /> into a list.
        /// </summary>
        /// <typeparam name = "T">Sequence type.</typeparam>
        /// <param name = "input">Input objects.</param>
        /// <returns>List with objects.</returns>
        public static List<T> ToList<T>(this IEnumerable<T> input)
        {
            return new List<T>(input);
        }


        /// <summary>
        ///     Converts the <paramref name = "input" /> into an array.
        /// </summary>
        /// <typeparam name = "T">Sequence type.</typeparam>
        /// <param name = "input">Input objects.</param>
        /// <returns></returns>
        public static T[] ToArray<T>(this IEnumerable<T> input)
        {
            List<T> asList = ToList(input);

            return asList.ToArray();
        }

        /// <summary>
        ///     Converts the <paramref name = "input" /> into a dictionary.
        /// </summary>
        /// <typeparam name = "TKey">Sequence key type.</typeparam>
        /// <typeparam name = "TValue">Sequence value type.</typeparam>
        /// <typeparam name = "TInput">Input sequence type.</typeparam>
        /// <param name = "input">Input objects.</param>
        /// <param name="keySelector"></param>
        /// <param name="valueSelector"></param>
        /// <returns>Dictionary with objects.</returns>
        public static Dictionary<TKey, TValue> ToDictionary<TKey, TValue, TInput>(this IEnumerable<TInput> input,
            SelectFunc<TKey, TInput> keySelector,
            SelectFunc<TValue, TInput> valueSelector)
        {
            var newDictionary = new Dictionary<TKey, TValue>();

            foreach (TInput element in input)
            {
                TKey key = keySelector(element);
                TValue value = valueSelector(element);

                newDictionary.Add(key, value);
            }

            return newDictionary;
        }

        /// <summary>
        ///  Converts the <paramref name="input" /> into a dictionary. If elements exist with the same key, they are not written to the dictionary.
        /// </summary>
        /// <typeparam name = "TKey">Sequence key type.</typeparam>
        /// <typeparam name = "TValue">Sequence value type.</typeparam>
        /// <typeparam name = "TInput">Input sequence type.</typeparam>
        /// <param name = "input">Input objects.</param>
        /// <param name="keySelector"></param>
        /// <param name="valueSelector"></param>
        /// <returns>Dictionary with objects.</returns>
        public static Dictionary<TKey, TValue> ToDictionarySafe<TKey, TValue, TInput>(this IEnumerable<TInput> input,
            SelectFunc<TKey, TInput> keySelector,
            SelectFunc<TValue, TInput> valueSelector)
        {
            var newDictionary = new Dictionary<TKey, TValue>();

            foreach (TInput element in input)
            {
                TKey key = keySelector(element);
                TValue value = valueSelector(element);

                if(!newDictionary.ContainsKey(key))
                {
                    newDictionary.Add(key, value);
                }
            }

            return newDictionary;
        }

        /// <summary>
        ///     Returns all objects matching the <paramref name = "select" />.
        /// </summary>
        /// <typeparam name = "T">Sequence type.</typeparam>
        /// <param name = "input">Input objects.</param>
        /// <param name="select"></param>
        /// <returns>Matching objects.</returns>
        public static IEnumerable<T> Where<T>(this IEnumerable<T> input, BoolFunc<T> select)
        {
            foreach (T element in input)
            {
                if (select(element))
                {
                    yield return element;
                }
            }
        }
    }
}
