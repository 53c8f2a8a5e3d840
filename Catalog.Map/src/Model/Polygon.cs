/*
 * A polygon made of an ordered list of positions, with a number, a data state and a Tag that is
 * not serialized. Equality treats the positions as a multiset: order does not matter, but how
 * often each point appears does. GetHashCode XORs the position hashes, so it is also independent
 * of order, and equal polygons get equal hashes. Clone gives the copy its own position list made
 * of cloned positions.
 */
namespace Catalog.Map.Model
{
    using Feather.Core.Data;
    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;

    [Serializable, XmlType(Namespace = "http://Catalog.Map.torvelin.example/2017/05/Catalog.Mapue", TypeName = "polygon")]
    public sealed class Polygon : ICloneable, IDataState
    {
        #region Fields

        private short __no = 0;
        /// <summary>
        /// The tag starts out null, but the Tag setter stores an empty string in place of null.
        /// </summary>
        private string __tag;
        private DataState __state = DataState.Unchanged;
        private PositionCollection __collection = new PositionCollection();

        #endregion

        #region Public Constructors

        public Polygon() { }

        public Polygon(PositionCollection collection)
        {
            // A null collection is replaced with an empty one here. The constructor that also
            // takes a number stores its argument as given.
            __collection = collection ?? new PositionCollection();
        }

        public Polygon(short no, PositionCollection collection)
        {
            __no = no;
            __collection = collection;
        }

        #endregion

        #region Public Methods

        public Polygon AddPosition(decimal lat, decimal lon)
        {
            Positions.Add(new Position(lat, lon));
            return this;
        }

        public Polygon AddPosition(Position position)
        {
            Positions.Add(position);
            return this;
        }

        public override bool Equals(object obj)
        {
            if (obj == null || !(obj is Polygon))
            {
                return false;
            }

            if (this == obj)
            {
                return true;
            }

            // The same positions, each as often, count as equal; the same points in another
            // order compare equal.
            Polygon other = (Polygon)obj;

            if (Positions.Count != other.Positions.Count)
            {
                return false;
            }

            // Each matched position is removed from a working copy so that duplicates are counted.
            // For example, {A,A,B} against {A,B,B}: both counts are 3, the first A matches, and
            // the second A finds nothing left in {B,B}, so the result is false.
            List<Position> remaining = new List<Position>(other.Positions);

            foreach (Position position in Positions)
            {
                // List.Remove matches by Position.Equals, which compares only latitude and
                // longitude. Numbers, hashes and states of positions play no part.
                if (!remaining.Remove(position))
                {
                    return false;
                }
            }

            return true;
        }

        public override int GetHashCode()
        {
            int hash = 0;

            // XOR does not depend on order, matching Equals. A point that appears twice cancels
            // itself out, which still gives equal polygons equal hashes.
            foreach (Position position in Positions)
            {
                hash ^= position.GetHashCode();
            }

            return hash;
        }

        public override string ToString() => string.Format("{0:00}. Polygon, Positions={1}, State={2}", No, Positions.Count, State);

        #endregion

        #region ICloneable Implements

        public object Clone()
        {
            Polygon clone = null;

            clone = MemberwiseClone() as Polygon;
            // MemberwiseClone copies the number, tag and state. Only the position list is
            // replaced, with a copy whose items are clones.
            clone.__collection = __collection.Clone() as PositionCollection;

            return clone;
        }

        #endregion

        #region Public Properties

        [XmlAttribute("no")]
        public short No
        {
            get => __no;
            set => __no = value;
        }

        [XmlArray("positions", Order = 1), XmlArrayItem("position")]
        public PositionCollection Positions
        {
            get => __collection;
            // The setter turns null into an empty collection, so code reading Positions does not
            // have to check for null.
            set => __collection = value ?? new PositionCollection();
        }

        [XmlElement("data-state", Order = 2)]
        public DataState State
        {
            get => __state;
            set => __state = value;
        }

        [XmlIgnore]
        public string Tag
        {
            get => __tag;
            set => __tag = value ?? string.Empty;
        }

        #endregion
    }
}
