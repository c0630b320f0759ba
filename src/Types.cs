/*
 * Holds timing statistics at two levels: an Owner with its identity (name, version, assembly) and
 * a Bucket that points to one Owner and carries the same set of counters, from method counts and
 * frame milliseconds to lifetime totals. Public fields hold the reported figures, while the
 * internal Sec fields and WorstRing hold working values for the current second.
 */
using System;
using System.Reflection;

namespace PerfWatcher
{
    internal sealed class Owner
    {
        public int Index;
        public string Name;
        public string Version;
        public string Guid;
        public Assembly Assembly;
        public bool IsMod;
        public bool Partial;
        public string Note;
        public int Methods;
        public int Applied;
        public double FrameMs;
        public double LastSecMsPerFrame;
        public double LastSecCallsPerSec;
        public double Worst10s;
        public double TotalMs;
        public long TotalCalls;
        public double IntervalBase;
        public double FrameMsInterval;
        internal bool InFrame;
        internal double SecMs;
        internal double SecWorst;
        internal long SecCalls;
        /// <summary>
        /// The array is readonly and always ten long, so only its slots change, never the array
        /// itself.
        /// </summary>
        internal readonly double[] WorstRing = new double[10];
    }

    internal sealed class Bucket
    {
        public int Index;
        public Owner Owner;
        public string Label;
        public BKind Kind;
        public int Methods;
        public int Applied;
        public double FrameMs;
        public double LastSecMsPerFrame;
        public double LastSecCallsPerSec;
        public double Worst10s;
        public double TotalMs;
        public long TotalCalls;
        public double IntervalBase;
        public double FrameMsInterval;
        /// <summary>
        /// Full dereferences Owner, so it throws unless Owner is set; an owner named A with label B
        /// gives "A: B".
        /// </summary>
        public string Full { get { return Owner.Name + ": " + Label; } }

        internal double SecMs;
        internal double SecWorst;
        internal long SecCalls;
        internal readonly double[] WorstRing = new double[10];
    }
}
