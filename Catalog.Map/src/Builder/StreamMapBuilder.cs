using System;
using System.Collections.Generic;
using System.IO;
using Feather.Core;
using Feather.Core.Net;
using Feather.Messaging;

namespace Catalog.Map.Builder
{
    using Model;

    /// <summary>
    /// 파일 생성 빌더
    /// </summary>
    public abstract class StreamMapBuilder
        : IBuilder<INetworkTransferSource, Stream>
        , IDisposable
    {
        bool __disposed;

        /// <summary>
        /// 생성 원본 객체
        /// </summary>
        readonly IEnumerable<MapObject> __input;
        /// <summary>
        /// 빌더 생성자
        /// </summary>
        readonly IStreamMapPartBuilderFactory __factory;
        /// <summary>
        /// 메타 정보
        /// </summary>
        readonly IMapMetadataHeader __metadata;
        /// <summary>
        /// <see cref="ILogger"/>
        /// </summary>
        readonly ILogger __logger;

        /// <summary>
        /// <see cref="StreamMapBuilder"/>
        /// </summary>
        protected StreamMapBuilder(IEnumerable<MapObject> input, IStreamMapPartBuilderFactory factory,
            IMapMetadataHeader metadata, ILogger logger = null)
        {
            __input = input;
            __factory = factory;
            // A null metadata argument is replaced by a null-object header, so Metadata is never
            // null for subclasses.
            __metadata = metadata ?? NullMetadataInfo.Null(logger);
            __logger = logger;
        }
        /// <summary>
        /// <see cref="StreamMapBuilder"/>
        /// </summary>
        protected StreamMapBuilder(MapObject input, IStreamMapPartBuilderFactory factory, IMapMetadataHeader metadata, 
            ILogger logger = null)
            : this(new List<MapObject>() { input }, factory, metadata, logger)
        {
        }

        #region Dispose pattern
        /// <summary>
        /// 소멸
        /// </summary>
        ~StreamMapBuilder() { Dispose(false); }
        /// <summary>
        /// 소멸 or 해제
        /// </summary>
        /// <param name="disposing"><c>true</c> 이면 관리되는 리소스 까지 해제</param>
        protected abstract void Dispose(bool disposing);
        #endregion

        public Stream Build(INetworkTransferSource input)
        {
            // If validation fails, Build returns null instead of throwing, and logs an empty
            // message when a logger is set. Callers must check for null.
            var result = input.Validate();

            if(!result.Valid)
            {
                if (__logger != null)
                    __logger.Exception(string.Empty);
                return null;
            }

            // The source stream from the input is handed straight to the derived Build along with
            // the stored objects and factory.
            return Build(input.GetStream(), __input, __factory, __logger);
        }

        public void Dispose()
        {
            // If Dispose(true) throws, the exception is swallowed and the flag stays false, so a
            // later call tries again. The finalizer is never suppressed.
            if(!__disposed)
            {
                try
                {
                    Dispose(true);
                    __disposed = true;
                }
                catch { }
            }
        }

        /// <summary>
        /// <see cref="Build(Stream, IEnumerable{MapObject}, IStreamMapPartBuilderFactory, ILogger)"/>
        /// </summary>
        protected abstract Stream Build(Stream source, IEnumerable<MapObject> input, IStreamMapPartBuilderFactory factory,
            ILogger logger);

        /// <summary>
        /// 메타 정보
        /// </summary>
        protected IMapMetadataHeader Metadata { get { return __metadata; } }
    }
}
