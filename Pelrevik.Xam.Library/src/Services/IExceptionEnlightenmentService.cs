using System;

namespace Pelrevik.Xam.Library.Services
{
    public interface IExceptionEnlightenmentService
    {
        /// <summary>
        /// Rethrows the exception keeping its original stack trace.
        /// </summary>
        Exception PrepareForRethrow(Exception exception);
    }
}
