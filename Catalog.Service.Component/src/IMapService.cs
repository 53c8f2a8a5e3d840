/*
 * Declares the map service contract, in which maps, their positions and their cells can each be
 * counted, registered, selected as a whole sequence or as a paged Block, updated and unregistered;
 * CopyMapSetTo takes an issuer and returns an IMapService. PropertyTypeFlag names value kinds.
 */
using System;
using Feather.Core;
using Feather.Messaging;
using Galtalix.Data.Repository;
using Catalog.Domain.Cat;
using Feather.Core.Net;
using System.Collections.Generic;

namespace Catalog.Service
{
    public interface IMapService : IAcceptLogger, IDisposable
    {
        IMapService CopyMapSetTo(IIssuer issuer);

        long CountCells(MapServiceCriteria criteria = null);
        long CountMaps(MapServiceCriteria criteria = null);
        long CountPositions(MapServiceCriteria criteria = null);

        ValidationResult Register(MapT map);
        ValidationResult Register(MapPosT pos);
        ValidationResult Register(MapCellT cell);

        IEnumerable<MapCellT> SelectCells(MapServiceCriteria criteria);
        IEnumerable<MapT> SelectMaps(MapServiceCriteria criteria);
        IEnumerable<MapPosT> SelectPositions(MapServiceCriteria criteria);

        /// <summary>
        /// The paged overloads take an index plus maxRows and maxBlock, both of which default to
        /// 10.
        /// </summary>
        Block<MapT> SelectMaps(MapServiceCriteria criteria, int index, int maxRows = 10, int maxBlock = 10);
        Block<MapT> SelectMapsAll(int index, int maxRows = 10, int maxBlock = 10);
        Block<MapCellT> SelectCells(MapServiceCriteria criteria, int index, int maxRows = 10, int maxBlock = 10);
        Block<MapPosT> SelectPositions(MapServiceCriteria criteria, int index, int maxRows = 10, int maxBlock = 10);
        ValidationResult Unregister(MapT input);
        ValidationResult Unregister(MapCellT input);
        ValidationResult UnregisterGroup(MapPosT input);
        ValidationResult UnregisterSeq(MapPosT input);
        ValidationResult Update(MapT input);
        ValidationResult Update(MapPosT input);
        ValidationResult Update(MapCellT input);
        ValidationResult Update(IEnumerable<MapPosT> input);

    }

    public enum PropertyTypeFlag
    {
        /// <summary>
        /// string, by default
        /// </summary>
        String = 0,
        /// <summary>
        /// Integer
        /// </summary>
        Numeric = 1,
        /// <summary>
        /// Boolean
        /// </summary>
        Boolean = 2,
        /// <summary>
        /// XmlDocument
        /// </summary>
        Xml = 3,
        /// <summary>
        /// Default shares the value 0 with String, so both names parse to the same value,
        /// default(PropertyTypeFlag) is that value, and which name ToString prints for 0 is not
        /// fixed by .NET.
        /// </summary>
        Default = 0
    }
}
