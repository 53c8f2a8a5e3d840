/*
 * Builds the WHERE part of a query over ShipInventory in one of two modes chosen at construction.
 * The three-code constructor sets key mode and the other constructor sets search mode. Both write
 * their arguments into the base Storage under short keys, which the private properties read back.
 * Assign then adds clauses only for filled values: equality for key codes and exact fields, and a
 * pattern match for item code and name. Column references are taken from ShipInventory properties.
 */
using System;
using System.Linq.Expressions;
using Galtalix.Common;
using Galtalix.Data;
using Galtalix.Data.Builder;
using Galtalix.Data.Columns;
using Galtalix.Data.Columns.Common;
using Galtalix.Data.Core;
using Galtalix.Data.Core.Clauses;
using Galtalix.Data.Definitions;
using Feather.Core;
using Feather.Core.Data;

namespace Catalog.Client
{
	#region Criteria

	public sealed class ShipInventoryCriteria : Criteria
	{

		#region Constructors

		/// <summary>
		/// This flag is set only by the key constructor and is not changed afterwards. It decides
		/// which branch of Assign runs.
		/// </summary>
		private bool __pkCriteria = false;

		/// <summary>
		/// Three plain string arguments pick this constructor, since C# prefers the overload that
		/// needs no default values. A search by item, name and edition must therefore use named
		/// arguments or pass more than three values.
		/// </summary>
		public ShipInventoryCriteria(string custcd, string shipcd, string itemcd) : base()
		{
			this.__pkCriteria = true;
            this.Storage
			    .SetWhenNull("S0", custcd)
			    .SetWhenNull("S1", shipcd)
			    .SetWhenNull("S2", itemcd);
		}

		/// <summary>
		/// The item code shares key S2 with the key constructor, while the item name goes to S7,
		/// after the other search fields. The property getters below must use the same keys.
		/// </summary>
		public ShipInventoryCriteria(string itemcd, string itemnm = null, string edition = null, string autogb = null, string onboardYn = null, string onboardEdition = null)
		{
			this.Storage
				.SetWhenNull("S2", itemcd)
				.SetWhenNull("S3", edition)
				.SetWhenNull("S4", autogb)
				.SetWhenNull("S5", onboardYn)
				.SetWhenNull("S6", onboardEdition)
				.SetWhenNull("S7", itemnm);
		}


		/// <summary>
		/// Each AddClause call adds one condition to the builder's Where part, and the same builder
		/// is returned.
		/// </summary>
		protected override SqlQueryBuilder Assign(SqlQueryBuilder builder)
		{
			//조건
			if(__pkCriteria)
			{
				// Key mode matches the item code, and the customer and ship codes when given.
				builder.Where.AddClause(qr => qr.Equals(b => b.Column<ShipInventory>(o => o.ItemCode), ItemCode));
				// An empty customer or ship code drops that condition, so key mode given only an
				// item code matches that item on every customer and ship.
				if (!string.IsNullOrEmpty(CustCode)) builder.Where.AddClause(qr => qr.Equals(b => b.Column<ShipInventory>(o => o.CustCode), CustCode));
				if (!string.IsNullOrEmpty(ShipCode)) builder.Where.AddClause(qr => qr.Equals(b => b.Column<ShipInventory>(o => o.ShipCode), ShipCode));
			}
			else
			{
				// ItemCode and ItemName are matched by pattern with Suffix.Both. Edition, AutoGB,
				// OnboardYN and OnboardEdition must match exactly.
				if(this.HasItemCode)
					builder.Where.AddClause(qr => qr.Like(b => b.Column<ShipInventory>(o => o.ItemCode), ItemCode, Suffix.Both));
				
				// The item name is read from S7, and a null or empty value skips the filter, as
				// with every Has check here.
				if(this.HasItemName)
					builder.Where.AddClause(qr => qr.Like(b => b.Column<ShipInventory>(o => o.ItemName), ItemName, Suffix.Both));
				
				if(this.HasEdition)
					builder.Where.AddClause(qr => qr.Equals(b => b.Column<ShipInventory>(o => o.Edition), Edition));
				
				if(this.HasAutoGB)
					builder.Where.AddClause(qr => qr.Equals(b => b.Column<ShipInventory>(o => o.AutoGB), AutoGB));
				
				if (this.HasOnboardYN)
					builder.Where.AddClause(qr => qr.Equals(b => b.Column<ShipInventory>(o => o.OnboardYN), OnboardYN));
				
				if (this.HasOnboardEdition)
					builder.Where.AddClause(qr => qr.Equals(b => b.Column<ShipInventory>(o => o.OnboardEdition), OnboardEdition));
			}
			// In search mode with every value empty, no clause is added at all.
			return builder;
		}

		#endregion //Constructors

		#region Properties

		/// <summary>
		/// These getters are private and only read Storage. The key strings here must match those
		/// written by the constructors.
		/// </summary>
		string CustCode { get { return this.Storage.Get<string>("S0"); } }

		string ShipCode { get { return this.Storage.Get<string>("S1"); } }

		string ItemCode { get { return this.Storage.Get<string>("S2"); } }
		
		/// <summary>
		/// The item name lives under S7, out of order with its position among the constructor
		/// parameters.
		/// </summary>
		string ItemName { get { return this.Storage.Get<string>("S7"); } }

		string Edition { get { return this.Storage.Get<string>("S3"); } }

		string AutoGB { get { return this.Storage.Get<string>("S4"); } }

		string OnboardYN { get { return this.Storage.Get<string>("S5"); } }

		string OnboardEdition { get { return this.Storage.Get<string>("S6"); } }

		/// <summary>
		/// Has checks treat null and empty alike. For example, an edition of "" leaves Edition out
		/// of the query.
		/// </summary>
		bool HasItemCode { get { return !string.IsNullOrEmpty(this.ItemCode); } }

		bool HasItemName { get { return !string.IsNullOrEmpty(this.ItemName); } }

		bool HasEdition { get { return !string.IsNullOrEmpty(this.Edition); } }

		bool HasAutoGB { get { return !string.IsNullOrEmpty(this.AutoGB); } }

		bool HasOnboardYN { get { return !string.IsNullOrEmpty(this.OnboardYN); } }

		bool HasOnboardEdition { get { return !string.IsNullOrEmpty(this.OnboardEdition); } }
		#endregion //Properties
	}
	#endregion //Criteria
}
