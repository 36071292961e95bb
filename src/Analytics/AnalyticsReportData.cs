/*
 * Keeps a running analytics figure for one action string, with the behaviour chosen by the factory
 * from the action's name. Each addValue call raises length and recomputes value, as an average or
 * sum of the stored elements or as a plain count.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Analytics
{
    [System.Serializable]
    public class AnalyticsReportData
    {
        public string action;
        public string attribute;
        public double value;
        public List<float> valueElements;
        public int length;

        public AnalyticsReportData()
        {
            this.valueElements = new List<float>();
        }

        public static AnalyticsReportData createReportData(string action)
        {
            // The average check runs first, so a name containing both markers averages. A marker
            // at index 0 fails the test, so "_AVG_x" falls through to counting.
            if (action.IndexOf("_AVG_") > 0)
            {
                return new AnalyticsReportAVGData(action);
            }
            else if (action.IndexOf("_SUM_") > 0)
            {
                return new AnalyticsReportSUMData(action);
            }
            else
            {
                return new AnalyticsReportCOUNTData(action);
            }
        }

        public virtual void addValue(float value)
        {
        }

        /// <summary>
        /// Assigns the caller's list reference directly, so later changes to that list show up
        /// here.
        /// </summary>
        public virtual void init(string action, string attribute, double value,
                                 List<float> valueElements, int length)
        {
            this.action = action;
            this.attribute = attribute;
            this.value = value;
            this.valueElements = valueElements;
            this.length = length;
        }
    }

    [System.Serializable]
    public class AnalyticsReportAVGData : AnalyticsReportData
    {
        public AnalyticsReportAVGData(string action)
        {
            this.action = action;
        }

        public override void addValue(float value)
        {
            this.valueElements.Add(value);
            this.length += 1;
            // Recomputed over the whole list on each call: adding 2 then 4 gives value 3 and
            // length 2.
            this.value = this.valueElements.Average();
        }
    }

    [System.Serializable]
    public class AnalyticsReportSUMData : AnalyticsReportData
    {
        public AnalyticsReportSUMData(string action)
        {
            this.action = action;
        }

        public override void addValue(float value)
        {
            this.valueElements.Add(value);
            this.length += 1;
            this.value = this.valueElements.Sum();
        }
    }

    [System.Serializable]
    public class AnalyticsReportCOUNTData : AnalyticsReportData
    {
        public AnalyticsReportCOUNTData(string action)
        {
            this.action = action;
        }

        public override void addValue(float value)
        {
            // The argument is ignored and valueElements stays empty, so three calls leave value at
            // 3.
            this.length += 1;
            this.value = this.length;
        }
    }
}
