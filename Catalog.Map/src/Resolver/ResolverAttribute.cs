/*
 * Tags a resolver class with a vendor name and an input kind, which CatalogResolverFactory reads
 * through Name and Input; because Inherited is true, subclasses of a tagged class register under
 * the same name.
 */
using System;
using Feather.Core.Net;
using Feather.Messaging;

namespace Catalog.Map.Resolver
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
	public class ResolverAttribute : Attribute
	{
		private string __type;
		private string __description;
		private ResolverInput __input = ResolverInput.Xml;

		public ResolverAttribute(string type, ResolverInput input = ResolverInput.Xml)
		{
			__type = type;
			__input = input;
		}

		public string Name { get { return __type; } }

		public string Description
		{
			get { return __description; }
			set { __description = value; }
		}

		public ResolverInput Input
		{
			get { return __input; }
			set { __input = value; }
		}
	}
}
