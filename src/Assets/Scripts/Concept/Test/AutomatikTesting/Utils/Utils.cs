/*
 * Helpers that turn a test outcome into 0 for a pass or 1 for a failure and log each failure.
 * Callers can add the results together to get a failure count.
 */
using System;
using UnityEngine;

namespace Brarorix.Injectro.Test
{

    public class Utils
    {

        /// <summary>
        /// Carries the failing test's message, with the original exception kept as its inner
        /// exception in the log.
        /// </summary>
        public class InjectroTestException : Exception
        {
            public InjectroTestException()
            {
            }

            public InjectroTestException(string message) : base(message)
            {
            }

            public InjectroTestException(string message, Exception innerException) :
                base(message, innerException)
            {
            }
        }

        /// <summary>
        /// Catches any exception, including the NullReferenceException from a null action. A
        /// throwing action returns 1 and a normal one returns 0.
        /// </summary>
        public static int Test(string testName, Action action)
        {
            int result = 0;
            try
            {
                action.Invoke();
            }
            catch (Exception testException)
            {

                string errorMessage = $"FAILED Test: \"{testName}\",  with exception";

                Debug.LogError(errorMessage);
                Debug.LogException(new InjectroTestException(errorMessage, testException));

                ++result;
            }

            return result;
        }

        /// <summary>
        /// Logs only when condition is false. Summing three calls where one fails gives 1.
        /// </summary>
        public static int Assert(bool condition, string reasonMessage)
        {
            if (!condition)
            {
                string errorMessage = $"FAILED, reason: \"{reasonMessage}\"";
                Debug.LogError(errorMessage);
            }

            return condition ? 0 : 1;
        }

    }

}
