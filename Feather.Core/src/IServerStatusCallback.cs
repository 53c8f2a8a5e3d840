/*
 * Server start and stop notifications carrying a context of type T. The When methods register
 * handlers, either for all servers or for one named server, and the Notify methods report those
 * events. Each returns the callback type, so calls can be chained.
 */
using System;

namespace Feather.Core
{
    public interface IServerStatusCallback<T> where T : class
    {
        IServerStatusCallback<T> NotifyStartAll(T context);
        IServerStatusCallback<T> NotifyStopAll(T context);
        IServerStatusCallback<T> NotifyStart(String name, T context);
        IServerStatusCallback<T> NotifyStop(String name, T context);

        IServerStatusCallback<T> WhenStartAll(Action<T> action);
        IServerStatusCallback<T> WhenStart(Action<T, String> action);
        IServerStatusCallback<T> WhenStopAll(Action<T> action);
        IServerStatusCallback<T> WhenStop(Action<T, String> action);
    }
}
