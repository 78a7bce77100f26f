/*
 * Keeps a time-ordered series of metric samples and updates running totals as samples arrive, so
 * averages can be read without rescanning the list. RecordStat and PrependStat update the value
 * sum, a step-wise value×time integral, the non-zero counters and the maxima together with the
 * list. RecordStat, PrependStat, Clear, CloneToStatList, GetAverage, LastStatAtTimeStamp and
 * GetStatList all hold one semaphore. LastStatAtTimeStamp steps a forward-only cursor.
 * MetricStatListSerializer writes only the points and rebuilds a list by replaying them through
 * RecordStat.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using fenreVio.Logger;
using MathNet.Numerics;
using MathNet.Numerics.Interpolation;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Shire.Core.Util
{
    public static class MetricStatListExtensions
    {
        /// <summary>
        /// Extension methods can be called on null, so a null reference and a list with no points
        /// both report true.
        /// </summary>
        public static bool IsNullOrEmpty(this MetricStatList metricStatList)
        {
            if (metricStatList == null || metricStatList.Count == 0)
            {
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// One sample. Its fields are private but marked JsonProperty so Json.NET can fill them after
    /// the parameterless constructor, while the public properties stay read-only.
    /// </summary>
    public class StatDataPoint
    {
        [JsonProperty]
        private double _timestamp;

        [JsonProperty]
        private double _value;

        public double Timestamp
        {
            get
            {
                return _timestamp;
            }
        }

        public double Value
        {
            get
            {
                return _value;
            }
        }
        /// <summary>
        /// Tolerance Equals applies separately to timestamp and value.
        /// </summary>
        const double EPSILON = 0.01;

        public StatDataPoint()
        {
        }

        public StatDataPoint(double timestamp, double value)
        {
            _timestamp = timestamp;
            _value = value;
        }

        /// <summary>
        /// Two points are equal when both timestamp and value lie within EPSILON of each other, so
        /// (1.000, 5.000) equals (1.005, 5.005).
        /// </summary>
        public override bool Equals(object obj)
        {
            var stat = (StatDataPoint)obj;

            if (stat == null)
            {
                return false;
            }

            return (Precision.AlmostEqual(this._timestamp, stat.Timestamp, EPSILON)) &&
                   (Precision.AlmostEqual(this._value, stat.Value, EPSILON));
        }

        public override int GetHashCode()
        {
            var hashTimestamp = (int)Math.Round(this._timestamp);
            var hashValue = (int)Math.Round(this._value);
            return hashTimestamp >> 16 + hashValue;
        }
        
        public Tuple<double, double> ToTuple()
        {
            return new Tuple<double, double>(_timestamp, _value);
        }
    }

    /// <summary>
    /// Json.NET routes this type through MetricStatListSerializer, so only the points are stored
    /// and every running total is recomputed on read.
    /// </summary>
    [JsonConverter(typeof(MetricStatListSerializer))]
    public class MetricStatList
    {
        private double _maxTimestamp;
        private double _maxValue;

        /// <summary>
        /// Single-permit semaphore guarding the list and all running totals. A SemaphoreSlim is
        /// used because several methods await it, which a lock cannot span.
        /// </summary>
        private readonly SemaphoreSlim threadSafe = new SemaphoreSlim(1);

        /// <summary>
        /// Cursor for LastStatAtTimeStamp. It only advances and is set back to null by Clear.
        /// </summary>
        private LinkedListNode<StatDataPoint> trailingNode;

        /// <summary>
        /// Sum of every recorded value, zeros included; zeros add nothing to it, which is why
        /// removing them from averages only changes the divisor.
        /// </summary>
        protected double valueSum;
        /// <summary>
        /// Integral of a step function in which each point's value holds until the next point's
        /// timestamp. For points (0,10), (5,20) and (10,30) it is 5×10 + 5×20 = 150. The last point
        /// adds nothing until a later point arrives.
        /// </summary>
        protected double valueTimeProductSum;
        protected bool removeZerosFromAverages;
        /// <summary>
        /// Maintained only while removeZerosFromAverages is set; it counts samples whose value is
        /// not almost zero.
        /// </summary>
        protected int nonZeroCount;
        /// <summary>
        /// Total length of segments whose starting value is not almost zero, maintained only while
        /// removeZerosFromAverages is set.
        /// </summary>
        protected double nonZeroTotalTime;

        /// <summary>
        /// RecordStat keeps this sorted by timestamp; PrependStat adds at the head without
        /// searching.
        /// </summary>
        protected internal LinkedList<StatDataPoint> stats = new LinkedList<StatDataPoint>();

        public int Count 
        { 
            get
            {
                return stats?.Count ?? 0;
            }
        }

        /// <summary>
        /// An empty list yields a new (0,0) point rather than null, so callers can read Timestamp
        /// directly; Last does the same.
        /// </summary>
        public StatDataPoint First
        {
            get
            {
                if (this.stats == null || this.stats.Count == 0)
                {
                    return new StatDataPoint(0, 0);
                }

                return this.stats.First.Value;
            }
        }

        public StatDataPoint Last
        {
            get
            {
                if (this.stats == null || this.stats.Count == 0)
                {
                    return new StatDataPoint( 0, 0);
                }

                return this.stats.Last.Value;
            }
        }

        public double MaxTimestamp 
        { 
            get
            {
                return this._maxTimestamp;
            }
        }

        public double MaxValue 
        { 
            get
            {
                return this._maxValue;
            }
        }

        /// <summary>
        /// With removeZeros, the standard average divides by the count of non-zero samples. The
        /// weighted average then divides by the time covered by non-zero segments.
        /// </summary>
        public MetricStatList(bool removeZeros = false)
        {
            this.removeZerosFromAverages = removeZeros;
        }

        /// <summary>
        /// Inserts a point in timestamp order and keeps the integral matching the list. In-order
        /// points take a fast path. An earlier point triggers a walk back from the tail that
        /// removes each passed segment's contribution, then a forward pass that re-adds every
        /// segment from the insertion point to the end.
        /// </summary>
        public void RecordStat(double timestamp, double value)
        {
            this.threadSafe.Wait();
            try
            {
                // Counted before any branch, so even the first point and out-of-order points are
                // included.
                if (this.removeZerosFromAverages && Precision.AlmostEqual(value, 0.0) == false)
                {
                    this.nonZeroCount++;
                }

                this.valueSum += value;

                this.UpdateMaximumValues(timestamp, value);

                // A lone point forms no segment, so the integral is unchanged.
                if (this.stats.Count == 0)
                {
                    this.stats.AddFirst(new StatDataPoint( timestamp, value));
                    return;
                }

                //find the stat point that comes immediately after our new point
                var newStat = this.stats.Last.Value;
                double timeInterval;

                //optimize for the case where points are added in time sequence
                if (timestamp >= newStat.Timestamp)
                {
                    timeInterval = timestamp - newStat.Timestamp;
                    this.valueTimeProductSum += timeInterval * newStat.Value;
                    this.stats.AddLast(new StatDataPoint( timestamp, value));
                    if (this.removeZerosFromAverages && Precision.AlmostEqual(newStat.Value, 0.0) == false)
                    {
                        this.nonZeroTotalTime += timeInterval;
                    }
                    return;
                }

                //special case, exactly one stat in the list
                if (this.stats.Count == 1)
                {
                    this.stats.AddFirst(new StatDataPoint( timestamp, value));

                    timeInterval = newStat.Timestamp - timestamp;
                    this.valueTimeProductSum += timeInterval * value;
                    if (this.removeZerosFromAverages && Precision.AlmostEqual(value, 0.0) == false)
                    {
                        this.nonZeroTotalTime += timeInterval;
                    }
                    return;
                }

                //going to have to insert it into the list, find the spot
                var prevNode = this.stats.Last;
                var thisNode = prevNode;

                // Example with points at 0, 10 and 20 and a new point at 15: stepping from 20 to
                // 10 subtracts the 10→20 segment, then the walk stops because 10 < 15. The new
                // point goes after 10, and the forward loop re-adds 10→15 and 15→20. Because the
                // walk continues while timestamps are >= the new one, a new point goes before any
                // existing points with the same timestamp.
                while (prevNode.Previous != null && prevNode.Value.Timestamp >= timestamp)
                {
                    thisNode = prevNode;
                    prevNode = prevNode.Previous;

                    timeInterval = thisNode.Value.Timestamp - prevNode.Value.Timestamp;
                    this.valueTimeProductSum -= timeInterval * prevNode.Value.Value;
                    if (this.removeZerosFromAverages && Precision.AlmostEqual(prevNode.Value.Value, 0.0) == false)
                    {
                        this.nonZeroTotalTime -= timeInterval;
                    }
                }

                //at this point prevNode is not null

                if (prevNode.Value.Timestamp > timestamp)
                {
                    //we need to insert before to fulfill the comes-before requirement
                    this.stats.AddBefore(prevNode, new StatDataPoint( timestamp, value));
                    prevNode = prevNode.Previous;
                }

                else
                {
                    //new node is after prev node and before next node, insert after prev
                    this.stats.AddAfter(prevNode, new StatDataPoint(timestamp, value));
                }

                //we're in between old nodes (normal condition)
                while (prevNode != null)
                {
                    thisNode = prevNode.Next;
                    if (thisNode == null) break;
                    timeInterval = thisNode.Value.Timestamp - prevNode.Value.Timestamp;
                    this.valueTimeProductSum += timeInterval * prevNode.Value.Value;
                    if (this.removeZerosFromAverages && Precision.AlmostEqual(prevNode.Value.Value, 0.0) == false)
                    {
                        this.nonZeroTotalTime += timeInterval;
                    }
                    prevNode = prevNode.Next;
                }
            }
            finally
            {
                this.threadSafe.Release();
            }
        }

        /// <summary>
        /// Adds at the head without searching, so callers are expected to pass a timestamp no later
        /// than First.Timestamp. The new value covers the span up to the old first point; on an
        /// empty list no segment is added.
        /// </summary>
        public async Task PrependStat(double timestamp, double value)
        {
            await this.threadSafe.WaitAsync().ConfigureAwait(false);
            try
            {
                if (this.removeZerosFromAverages && Precision.AlmostEqual(value, 0.0) == false)
                {
                    this.nonZeroCount++;
                }

                this.valueSum += value;
                
                // calculate time if list is not empty/has atleast one data point
                if (stats.Count >= 1)
                {
                    var oldFirst = stats.First.Value;

                    var timeInterval = oldFirst.Timestamp - timestamp;
                    this.valueTimeProductSum += timeInterval * value;
                    if (this.removeZerosFromAverages && Precision.AlmostEqual(value, 0.0) == false)
                    {
                        this.nonZeroTotalTime += timeInterval;
                    }
                }
                
                this.UpdateMaximumValues(timestamp, value);
                this.stats.AddFirst(new StatDataPoint(timestamp, value));
            }
            finally
            {
                this.threadSafe.Release();
            }
        }

        /// <summary>
        /// Resets the points, cursor, sums, counters and maxima. The removeZerosFromAverages choice
        /// is kept.
        /// </summary>
        public void Clear()
        {
            this.threadSafe.Wait();
            try
            {
                this.stats.Clear();
                this.trailingNode = null;

                this.valueSum = 0.0;
                this.valueTimeProductSum = 0.0;
                this.nonZeroCount = 0;
                this.nonZeroTotalTime = 0.0;
                this._maxValue = 0;
                this._maxTimestamp = 0;
            }
            finally
            {
                this.threadSafe.Release();
            }
        }

        /// <summary>
        /// Copies the totals and the flag, plus a new LinkedList holding the same point objects,
        /// into target. Only this list's semaphore is held, and target's cursor is left as it was.
        /// </summary>
        public async Task CloneToStatList(MetricStatList target)
        {
            await this.threadSafe.WaitAsync().ConfigureAwait(false);
            try
            {
                target.valueSum = this.valueSum;
                target.valueTimeProductSum = this.valueTimeProductSum;
                target.stats = new LinkedList<StatDataPoint>(this.stats);
                target.removeZerosFromAverages = this.removeZerosFromAverages;
                target.nonZeroCount = this.nonZeroCount;
                target.nonZeroTotalTime = this.nonZeroTotalTime;
                target._maxValue = this._maxValue;
                target._maxTimestamp = this._maxTimestamp;
            }
            finally
            {
                this.threadSafe.Release();
            }
        }

        /// <summary>
        /// Runs the chosen average under the semaphore, so it sees totals consistent with the list.
        /// currentRunningTime only affects the weighted average.
        /// </summary>
        public async Task<double> GetAverage(AverageType type, double smoothingInterval = 0, double currentRunningTime = 0)
        {
            await this.threadSafe.WaitAsync().ConfigureAwait(false);
            try
            {
                switch (type)
                {
                    case AverageType.Standard:
                        return this.GetStandardAverage();

                    case AverageType.Weighted:
                        return this.GetWeightedAverage(currentRunningTime);

                    case AverageType.Interpolated:
                        return 0;

                    default:
                        return 0;
                }
            }
            finally
            {
                this.threadSafe.Release();
            }
        }

        /// <summary>
        /// Returns the last point whose timestamp is at or before the requested one, advancing the
        /// cursor as it goes. The cursor never moves back, so requests are meant to rise. A time
        /// before the first point returns the first point, and an empty list returns null.
        /// </summary>
        public async Task<StatDataPoint> LastStatAtTimeStamp(double timestamp)
        {
            await this.threadSafe.WaitAsync().ConfigureAwait(false);
            try
            {
                if (this.trailingNode == null)
                {
                    this.trailingNode = this.stats.First;
                }

                while (this.trailingNode?.Next != null && this.trailingNode.Next.Value.Timestamp <= timestamp)
                {
                    this.trailingNode = this.trailingNode.Next;
                }

                Log.Debug("Charting", $"Requested stat at timestamp {timestamp}, returning {this.trailingNode?.Value}");
                return this.trailingNode?.Value;
            }
            finally
            {
                this.threadSafe.Release();
            }
        }

        /// <summary>
        /// Calculates the current stat average using the arithmetic mean algorithm.
        /// This will work only if data is pushed onto the stat stream consistently and often enough to be accurate.
        /// </summary>
        /// <returns>Updated Average</returns>
        private double GetStandardAverage()
        {
            // With removeZeros, values 0, 4 and 8 give 12/2 = 6. Without it they give 12/3 = 4.
            return this.valueSum / this.AveragesCount();
        }

        /// <summary>
        /// Calculates the current stat average using the weighted mean algorithm.
        /// This works well if data is pushed onto the stat stream consistently and frequently as
        /// well as when data is only pushed when the value has changed.
        /// </summary>
        /// <param name="currentRunningTime">The latest running time</param>
        /// <returns>Updated Average</returns>
        private double GetWeightedAverage(double currentRunningTime = 0)
        {
            var sc = this.AveragesCount();
            if (sc == 0)
            {
                return 0;
            }
            // With one counted sample, removeZeros returns the first non-zero value, which is the
            // one counted; otherwise it returns the head's value.
            if (sc == 1)
            {
                if (this.removeZerosFromAverages)
                {
                    return this.stats.FirstOrDefault(s => Precision.AlmostEqual(s.Value, 0.0) == false)?.Value ?? 0;
                }
                return this.stats.First.Value.Value;
            }

            var totalTime = 0.0;
            var retVal = this.valueTimeProductSum;

            var first = this.stats.First.Value;
            var last = this.stats.Last.Value;

            // If currentRunningTime received through parameter is greater than the time of the last stat gathered
            if (currentRunningTime > last.Timestamp)
            {
                // Calculates totalTime up to the current running time
                if (this.removeZerosFromAverages && Precision.AlmostEqual(last.Value, 0.0) == false)
                {
                    totalTime = this.nonZeroTotalTime + currentRunningTime - last.Timestamp;
                }
                else
                {
                    totalTime = this.removeZerosFromAverages ? this.nonZeroTotalTime : currentRunningTime - first.Timestamp;
                }
                

                // Calculates retVal extending the last stat gathered up to the current running time
                retVal += (currentRunningTime - last.Timestamp) * last.Value;
            }

            // If currentRunningTime received through parameter is the same as or less than the last stat gathered
            else
            {
                totalTime = this.removeZerosFromAverages ? this.nonZeroTotalTime : last.Timestamp - first.Timestamp;
            }
            
            // A zero span, such as all points at one time or no non-zero segments, returns 0
            // instead of dividing.
            return Precision.AlmostEqual(totalTime, 0.0) ? 0.0 : retVal / totalTime;
        }

        private double GetInterpolatedAverage(double timeInterval = 0)
        {
            return this.GetSmoothedAverage(timeInterval, true);
        }

        /// <summary>
        /// Calculates the average with the optionality of using custom smoothing or linear interpolation.
        /// </summary>
        /// <param name="timeInterval">The interval between first and last timestamp.</param>
        /// <param name="interpolate">Whether linear splines should be used to determine the mean of the stats.</param>
        /// <returns></returns>
        private double GetSmoothedAverage(double timeInterval = 0, bool interpolate = false)
        {
            // Counts each point's value, or the spline's value at its timestamp, once. A point is
            // passed over uncounted when its successor lies before a sample clock that starts at
            // the first timestamp and rises by timeInterval per counted point. With timeInterval 0
            // no point is skipped, so the result is the mean of all stored values.
            var count = this.stats.Count;

            if (count == 0)
            {
                return 0;
            }

            if (count == 1)
            {
                return this.stats.First.Value.Value;
            }

            LinearSpline spline = null;

            if (interpolate)
            {
                List<double> tsSample = this.stats.Select(x => x.Timestamp).ToList();
                List<double> valSample = this.stats.Select(x => x.Value).ToList();
                // InterpolateSorted needs ascending x values, which the timestamp ordering of the
                // list provides.
                spline = LinearSpline.InterpolateSorted(tsSample.ToArray(), valSample.ToArray());
            }

            var trailingNode = this.stats.First;
            var leadingNode = this.stats.Last;

            var currentNode = trailingNode;
            var currentTime = trailingNode.Value.Timestamp;
            double sum = 0;
            int steps = 0;

            while (true)
            {
                var next = currentNode.Next;

                if (next != null && next.Value.Timestamp < currentTime)
                {
                    currentNode = next;
                    continue;
                }

                if (interpolate)
                {
                    sum += spline.Interpolate(currentNode.Value.Timestamp);
                }
                else
                {
                    sum += currentNode.Value.Value;
                }

                steps += 1;

                currentNode = next;
                currentTime += timeInterval;

                if (currentNode == null)
                {
                    break;
                }
            }

            return sum / steps;
        }

        /// <summary>
        /// Returns a copy taken under the semaphore, so the caller can iterate while others record.
        /// The point objects themselves are shared with the list.
        /// </summary>
        public async Task<List<StatDataPoint>> GetStatList()
        {
            await this.threadSafe.WaitAsync().ConfigureAwait(false);
            List<StatDataPoint> statList;
            try
            {
                statList = new List<StatDataPoint>(this.stats.Count);
                foreach (var stat in this.stats)
                {
                    statList.Add(stat);
                }
            }
            finally
            {
                this.threadSafe.Release();
            }

            return statList;
        }

        /// <summary>
        /// Enumerates the live list directly, without taking the semaphore.
        /// </summary>
        public IEnumerator<StatDataPoint> GetEnumerator()
        {
            return this.stats.GetEnumerator();
        }

        /// <summary>
        /// Both maxima start at 0 and only grow, so data that never exceeds 0 leaves them at 0.
        /// </summary>
        private void UpdateMaximumValues(double timestamp, double value)
        {
            if (timestamp > this._maxTimestamp)
            {
                this._maxTimestamp = timestamp;
            }

            if (value > this._maxValue)
            {
                this._maxValue = value;
            }
        }

        /// <summary>
        /// This divisor drives the standard average and decides the 0- and 1-sample cases of the
        /// weighted average.
        /// </summary>
        private int AveragesCount()
        {
            return !this.removeZerosFromAverages ? this.Count : this.nonZeroCount;
        }
    }

    /// <summary>
    /// Writes {"$stats":[{"$Timestamp":t,"$Value":v},...]}. A null list writes an empty array.
    /// </summary>
    public class MetricStatListSerializer : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var list = value as MetricStatList;

            writer.WriteStartObject();
            writer.WritePropertyName("$stats");
            writer.WriteStartArray();

            if (list != null)
            {
                // Blocks on the async snapshot because WriteJson itself is synchronous.
                foreach (var stat in list.GetStatList().GetAwaiter().GetResult())
                {
                    writer.WriteStartObject();

                    writer.WritePropertyName("$Timestamp");
                    serializer.Serialize(writer, stat.Timestamp);
                    writer.WritePropertyName("$Value");
                    serializer.Serialize(writer, stat.Value);

                    writer.WriteEndObject();
                }
            }
            writer.WriteEndArray();
            writer.WriteEndObject();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var wrapper = Newtonsoft.Json.Linq.JObject.Load(reader);

            // Built with the default constructor, so remove-zeros is off after a round trip.
            // RecordStat recomputes the sums and maxima point by point.
            var list = new MetricStatList();
            var arr = wrapper["$stats"].Value<Newtonsoft.Json.Linq.JArray>();
            foreach (var stat in arr)
            {
                list.RecordStat(
                    stat["$Timestamp"].Value<double>(),
                    stat["$Value"].Value<double>()
                );
            }

            return list;
        }

        public override bool CanConvert(Type objectType)
        {
            // Also accepts subclasses of MetricStatList, although ReadJson always returns the base
            // type.
            return typeof(MetricStatList).IsAssignableFrom(objectType);
        }
    }
}
