/*
 * Maps vendor names to resolver types found through ResolverAttribute and creates resolver
 * instances on request. The constructor scans the executing assembly, and AddReference adds
 * further assemblies or single types, each registered under its attribute name in upper case. New
 * looks up the vendor's upper-cased name, picks the first registered type whose attribute input
 * kind matches, and constructs it with the provider's resolver for that vendor and the logger. A
 * missing name or input kind yields NullResolver.Instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Feather.Core;
using Feather.Core.Log.Impl;
using Feather.Core.Net;
using Feather.Messaging;
using Catalog.Map.Model;
using Catalog.Map.Resolver;
using Catalog.Map.Resolver.Impl;

namespace Catalog.Map
{
	public sealed class CatalogResolverFactory
	{
		private static string KEY_NAME = "Catalog.MapueResolverFactory";

		private readonly ILogger __logger;
		private readonly IMapMetadataHeaderProvider __provider;
		private readonly IDictionary<string, List<Type>> __lookup = new Dictionary<string, List<Type>>();
		/// <summary>
		/// Reads the ResolverAttribute, including one inherited from a base class; a null result
		/// means the type is not a resolver.
		/// </summary>
		private readonly Func<Type, ResolverAttribute> __func = t =>
			t.GetCustomAttributes(typeof(ResolverAttribute), true).FirstOrDefault() as ResolverAttribute;

		private CatalogResolverFactory(IMapMetadataHeaderProvider provider, ILogger logger = null)
		{
			__provider = provider;
			__logger = logger ?? new TraceLogger(KEY_NAME);
			Initialize(Assembly.GetExecutingAssembly());
		}

		private void Initialize(Assembly assembly)
		{
			try
			{
				foreach(var group in GetResolverGroups(assembly, __func))
				{
					foreach(var type in group)
						SetResolverType(group.Key, type, __lookup);
				}
			}
			catch(Exception e)
			{
				// A failure while scanning is only logged, so types registered before the failure
				// stay in the lookup.
				__logger.Exception(e.StackTrace);
			}
		}

		private void SetResolverType(string name, Type type, IDictionary<string, List<Type>> lookup)
		{
			if(!lookup.ContainsKey(name))
				lookup[name] = new List<Type>();
			// Types are de-duplicated by GUID, so registering the same assembly or type twice has
			// no effect.
			if(!lookup[name].Any(t => t.GUID == type.GUID))
				lookup[name].Add(type);
		}

		private IEnumerable<IGrouping<string, Type>> GetResolverGroups(Assembly assembly, Func<Type, ResolverAttribute> func)
		{
			return assembly.GetTypes()
				.Where(t => null != func(t))
				.GroupBy(t => func(t).Name.ToUpperInvariant());
		}

		private IResolver<INetworkTransferSource, IEnumerable<MapObject>> CreateInstance(Vendor vendor, ResolverInput input = ResolverInput.Xml)
		{
			var name = vendor.Name.ToUpperInvariant();
			if(__lookup.ContainsKey(name))
			{
				var type = __lookup[name].FirstOrDefault(t => __func(t).Input == input);
				if(null != type)
				{
					// The type needs a public constructor accepting these two arguments; if the
					// instance does not implement the resolver interface, the as cast returns null
					// rather than NullResolver.
					return Activator.CreateInstance(type, new object[] { __provider.GetResolver(vendor, input), __logger })
						as IResolver<INetworkTransferSource, IEnumerable<MapObject>>;
				}
			}
			return NullResolver.Instance;
		}

		public CatalogResolverFactory AddReference(Assembly assembly)
		{
			if(null == assembly) return this;
			Initialize(assembly);
			return this;
		}

		public CatalogResolverFactory AddReference(Type type)
		{
			if(null == type || null == __func(type)) return this;
			SetResolverType(__func(type).Name.ToUpperInvariant(), type, __lookup);
			return this;
		}

		public IResolver<INetworkTransferSource, IEnumerable<MapObject>> New(Vendor vendor, ResolverInput input = ResolverInput.Xml)
		{
			return CreateInstance(vendor, input);
		}

		public static CatalogResolverFactory New(IMapMetadataHeaderProvider provider, ILogger logger = null)
		{
			return new CatalogResolverFactory(provider, logger);
		}
	}
}
