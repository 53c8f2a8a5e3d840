/*
 * Declares a disposable contract resolving a reference-type input into a reference-type output.
 */
using System;

namespace Feather.Messaging
{
    public interface IResolver<TInput, TOutput> : IDisposable
        where TInput : class
        where TOutput : class
    {
        TOutput Resolve(TInput input);
    }
}
