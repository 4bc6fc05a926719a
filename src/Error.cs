using System;

namespace OblaLio
{
    /// <summary>
    /// Makes exceptions for the caller to throw.
    /// </summary>
    public static class Error
    {
        public static NotImplementedException NotImplementedException(string message)
        {
            return new NotImplementedException(message);
        }
    }
}
