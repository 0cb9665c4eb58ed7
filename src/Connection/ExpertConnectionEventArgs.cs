using System;

namespace Braberex.Connection
{
    public class ExpertConnectionEventArgs : EventArgs
    {
        public ExpertConnectionEventArgs(string json)
        {
            Json = json;
        }

        /// <summary>
        /// The message as Expert sent it.
        /// </summary>
        public string Json { get; }
    }
}
