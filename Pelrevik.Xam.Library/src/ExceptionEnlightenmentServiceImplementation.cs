/*
 * Registers with DependencyService a service whose PrepareForRethrow rethrows an exception through
 * ExceptionDispatchInfo so its original stack trace is kept.
 */
using System;
using System.Runtime.ExceptionServices;
using Pelrevik.Xam.Library.Services;
using Xamarin.Forms;

namespace Pelrevik.Xam.Library
{
    public class ExceptionEnlightenmentServiceImplementation : IExceptionEnlightenmentService
    {
        public static void Initialize()
        {
            new ExceptionEnlightenmentServiceImplementation();
            DependencyService.Register<IExceptionEnlightenmentService, ExceptionEnlightenmentServiceImplementation>();
        }

        #region IExceptionEnlightenmentService

        public Exception PrepareForRethrow(Exception exception)
        {
            // Throw always throws, so the return below is never reached; the caller sees the
            // original trace plus this rethrow point.
            ExceptionDispatchInfo.Capture(exception).Throw();
            return exception;
        }

        #endregion IExceptionEnlightenmentService
    }
}
