using System;

namespace Feather.Messaging
{
    /// <summary>
    /// This interface is used to provide
    /// functionality for object builder.
    /// </summary>
    /// <typeparam name="TInput">
    /// This is the input type.
    /// </typeparam>
    /// <typeparam name="TOutput">
    /// This is the output type.
    /// </typeparam>
    public interface IBuilder<TInput, TOutput> : IDisposable
        where TInput : class
        where TOutput : class
    {
        /// <summary>
        /// Input and output must be reference types; dispose the builder after its last Build call.
        /// </summary>
        TOutput Build(TInput input);
    }
}
