// Stand-in for FullSerializer's fsResult (the library is not on these machines; src vendors only three of its files):
// the outcome of a serialization call, a success that may carry warnings, or a failure with its messages.
using System;
using System.Collections.Generic;

namespace FullSerializer
{
    public struct fsResult
    {
        private bool success;
        private List<string> messages;

        internal static fsResult Success
        {
            get { return new fsResult { success = true }; }
        }

        public bool Succeeded
        {
            get { return success; }
        }

        public bool Failed
        {
            get { return !success; }
        }

        public string FormattedMessages
        {
            get { return messages == null ? "" : string.Join(",\n", messages); }
        }

        internal static fsResult Warn(IEnumerable<string> warnings)
        {
            return new fsResult { success = true, messages = new List<string>(warnings) };
        }

        internal static fsResult Fail(string warning)
        {
            return new fsResult { success = false, messages = new List<string> { warning } };
        }

        public fsResult AssertSuccess()
        {
            if (Failed)
                throw new Exception(FormattedMessages);
            return this;
        }
    }
}
