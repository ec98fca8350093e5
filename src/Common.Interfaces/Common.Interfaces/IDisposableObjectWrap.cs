/*
 * A disposable wrapper that also exposes the disposable object it wraps.
 */
using System;

namespace Common.Interfaces
{
    public interface IDisposableObjectWrap<T>: IDisposable where T:IDisposable
    {
        T WrappedObject { get; }
    }
}
