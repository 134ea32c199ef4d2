/*
 * Extension methods that flatten an exception and its inner exceptions into a sequence or into
 * text.
 */
using System.Linq;
using System;
using System.Collections.Generic;

namespace QuantAnalyzer.Stats
{
    public static class ExceptionExtensions
    {
        /// <summary>
        /// Yields the exception first, then goes depth-first through every inner exception of an
        /// AggregateException, or otherwise through the InnerException chain.
        /// </summary>
        public static IEnumerable<Exception> GetAllExceptions(this Exception exception)
        {
            yield return exception;

            if (exception is AggregateException aggrEx)
            { 
                        foreach (var innerEx in aggrEx.InnerExceptions.SelectMany(e => e.GetAllExceptions()))
                        {
                            yield return innerEx;
                        }
            }
            else if (exception.InnerException != null)
            {
                foreach (var innerEx in exception.InnerException.GetAllExceptions())
                {
                    yield return innerEx;
                }
            }
        }

        public static String ToFormattedString(this Exception exception)
        {
            // Exceptions whose message is blank are dropped together with their stack traces; the
            // remaining entries are separated by a blank line.
            var messages =
                exception.GetAllExceptions()
                .Where(e => !string.IsNullOrWhiteSpace(e.Message))
                .Select(e => e.Message.Trim() + "\r\n" + (e.StackTrace != null ? e.StackTrace.Trim() : ""));

            return string.Join("\r\n\r\n", messages);
        }

        /// <summary>
        /// Recursive: msgs starts as e.Message when empty, and each inner level appends a line
        /// prefixed "InnerException:" that carries its own nested chain. A null e returns an empty
        /// string.
        /// </summary>
        public static String GetExceptionMessages(this Exception e, string msgs = "")
        {
            if (e == null) return string.Empty;

            if (msgs == "") { msgs = e.Message; }

            if (e.InnerException != null)
            {
                msgs += "\r\nInnerException: " + GetExceptionMessages(e.InnerException);
            }

            return msgs;
        }
    }
}
