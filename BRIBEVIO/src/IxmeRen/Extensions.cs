/*
 * Walks an exception and its chain of inner exceptions, joining their messages into one string.
 * Enumerate yields values by repeatedly applying a step function while a test holds, and GetAll
 * uses a non-null test, which for exceptions ends the InnerException chain.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxmeRen
{
public static class Extensions
    {
        public static IEnumerable<TSource> Enumerate<TSource>(this TSource source, Func<TSource, TSource> nextItem, Func<TSource, bool> canContinue)
        {
            // The test runs before each yield, so a source that fails it yields nothing, and items
            // are produced lazily.
            for (var current = source; canContinue(current); current = nextItem(current))
                yield return current;
        }

        public static IEnumerable<TSource> GetAll<TSource>(this TSource source, Func<TSource, TSource> nextItem) where TSource : class
        {
            return source.Enumerate(nextItem, s => s != null);
        }

        public static string AllMessages(this Exception exception)
        {
            var messages = exception.GetAll(ex => ex.InnerException)
                                    .Select(ex => ex.Message);
            return String.Join(Environment.NewLine, messages);
        }

        public static string AllMessagesWithType(this Exception exception)
        {
            // Each line is the exception's short type name, then " : ", then its message,
            // outermost exception first.
            var messages = exception.GetAll(ex => ex.InnerException)
                                    .Select(ex => ex.GetType().Name + " : " + ex.Message);
            return String.Join(Environment.NewLine, messages);
        }

        public static string AllMessages(this Exception exception, string separator)
        {
            var messages = exception.GetAll(ex => ex.InnerException)
                                    .Select(ex => ex.Message);
            return String.Join(separator, messages);
        }
    }
} // namespace
