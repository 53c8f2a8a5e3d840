/*
 * Defines a read-write contract of two string codes and an integer map version for implementing
 * types.
 */
#pragma warning disable 1591

using System;
using System.Xml.XPath;
using Galtalix.Core;
using Galtalix.Data;
using Galtalix.Data.Definitions;
using Feather.Core.Data;

namespace Catalog.Domain
{
    public interface IMapDefaultProperty
    {
        string CategoryCode { get; set; }
        string TypeCode { get; set; }
        int SysMapVersion { get; set; }
    }
}
