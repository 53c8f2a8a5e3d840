/*
 * Describes a named polling interval as a number in one time unit and converts it between Minutes,
 * Seconds and MilliSeconds. The three units are listed from coarse to fine in __intervals, and To
 * walks that list from the current unit to the target. Unlike the other set-up types, it keeps its
 * values in plain fields rather than in Storage.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace Feather.Core.SetUp
{
    [Serializable]
    [XmlType(TypeName = "polling")]
    public class PollingPeriod : ICloneable
    {
        public PollingPeriod() { }

        string __name;
        Interval __interval;
        /// <summary>
        /// A default-constructed period has the value 15, and its unit is the Interval enum's
        /// default value.
        /// </summary>
        double __value = 15;
        bool __default = false;

        List<Interval> __intervals = new List<Interval>() { Interval.Minutes, Interval.Seconds, Interval.MilliSeconds };

        private PollingPeriod(string name, double value, Interval interval, bool @default = false)
        {
            __name = name;
            __value = value;
            __interval = interval;
            __default = @default;
        }

        public static PollingPeriod New(string name, double value, Interval interval, bool @default = false)
        {
            return new PollingPeriod(name, value, interval, @default);
        }

        public double To(Interval interval)
        {
            if (__interval == interval) return __value;

            int cur = __intervals.FindIndex(i => i == __interval);
            int target = __intervals.FindIndex(i => i == interval);

            double val = Value;

            // Moving to a finer unit multiplies by the numeric value of each enum member passed
            // over. For example, Minutes to MilliSeconds multiplies by the Seconds value and then
            // by the MilliSeconds value. Moving to a coarser unit divides by the same members.
            if (cur <= target)
                for (int i = cur + 1; i <= target; i++)
                    val *= Convert.ToDouble(__intervals[i]);
            else
                for (int i = target + 1; i <= cur; i++)
                    val /= Convert.ToDouble(__intervals[i]);

            return val;
        }

        public PollingPeriod ToPollingPeriod(Interval interval)
        {
            return PollingPeriod.New(__name, To(interval), interval, __default);
        }

        object System.ICloneable.Clone()
        {
            // MemberwiseClone copies the fields one by one, so a clone shares the same __intervals
            // list instance as the original.
            return this.MemberwiseClone();
        }

        #region

        [XmlAttribute("name")]
        public string Id { get { return __name; } set { __name = value; } }

        [XmlAttribute("interval")]
        public Interval Interval { get { return __interval; } set { __interval = value; } }

        [XmlAttribute("value")]
        public double Value { get { return __value; } set { __value = value; } }

        [XmlAttribute("default")]
        public bool Default { get { return __default; } set { __default = value; } }

        #endregion
    }
}
