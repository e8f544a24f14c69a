/*
 * Converts blank input, null results and caught exceptions into thrown errors:
 * ArgumentNullException for blank strings, JsonError with NoContent for nulls, and a fatal log
 * plus JsonError with InternalServerError for exceptions. Expression arguments let
 * ReflectionHelper supply a name for the message.
 */
using System;
using System.Linq.Expressions;
using System.Net;
using System.Runtime.CompilerServices;
using Common.LoggerWrapper;
using Common.Shared;

namespace PJService.Utils
{
    public class PJServiceErrorHelper
    {
        public static void AssertIsNotNullOrWhiteSpace(Expression<Func<string>> field) { AssertIsNotNullOrWhiteSpace(new[] {field}); }

        public static void AssertIsNotNullOrWhiteSpace(params Expression<Func<string>>[] fields)
        {
            foreach (var field in fields)
            {
                // Each expression is compiled and run here, and the first blank value stops the
                // loop with an exception.
                if (string.IsNullOrWhiteSpace(field.Compile().Invoke()))
                    throw new ArgumentNullException("Value cannot be null or empty", ReflectionHelper.GetFieldName(field));
            }
        }

        public static T ExecuteAndValidateValue<T>(Expression<Func<T>> expression)
        {
            var res = expression.Compile().Invoke();
            // For a value-type T the result is never null, so only reference and nullable results
            // can fail here.
            if (res == null)
                throw JsonError.Create(HttpStatusCode.NoContent, "Polyjet Service return null, at: " + ReflectionHelper.GetFunctionFullName(expression));

            return res;
        }

        public static T ValidateValue<T>(T value)
        {
            if (value == null)
                throw JsonError.Create(HttpStatusCode.NoContent, "Polyjet Service return null, at: " + value);

            return value;
        }

        /// <summary>
        /// CallerMemberName fills functionName with the calling member; the method always ends by
        /// throwing, so it suits a catch block.
        /// </summary>
        public static void HandleException(Exception ex, [CallerMemberName] string functionName = "")
        {
            var errorMessage = string.Format("Failed to execute function named: {0}, exception:", functionName);
            Logger.Instance.Fatal(errorMessage, ex);

            throw JsonError.Create(HttpStatusCode.InternalServerError, "Polyjet Service encountered an error: " + ex);
        }
    }
}
