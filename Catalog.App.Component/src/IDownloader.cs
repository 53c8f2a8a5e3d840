/*
 * Contract for a disposable, logger-accepting downloader that takes a reference-type argument and
 * reports its outcome as a ValidationResult.
 */
using System;
using Feather.Core;
using Feather.Core.Net;

namespace Catalog.App.Component {

    // ====================================
    // Downloader Interface.
    // ====================================
    public interface IDownloader<T> : IDisposable, IAcceptLogger
    where T : class {
        ValidationResult Download(T args);
    }
}
