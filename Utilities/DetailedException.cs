using System;

namespace Utilities
{
    /// <summary>
    /// An exception that carries the exception that caused it, with extra details in its Data.
    /// </summary>
    public class DetailedException : Exception
    {
        public DetailedException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
