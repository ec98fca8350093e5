/*
 * Abstract base that owns one IDisposable and releases it with the standard dispose pattern;
 * subclasses reach the object through WrappedObject.
 */
using System;
using Common.Interfaces;

namespace Common.Objects
{
    public abstract class DisposableObjectWrapBase<T> : IDisposableObjectWrap<T> where T : class, IDisposable
    {
        /// <summary>
        /// Set to null once disposed, so a subclass must check it before use after Dispose may have
        /// run.
        /// </summary>
        public T WrappedObject { get; private set; }

        protected DisposableObjectWrapBase(T wrapped)
        {
            WrappedObject = wrapped;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // This guard makes disposal run once: after the first call WrappedObject is null and
            // later calls do nothing. A call with disposing false leaves the wrapped object alone.
            if (!disposing || WrappedObject == null) return;

            WrappedObject.Dispose();
            WrappedObject = null;
        }
    }
}
