/*
 * Reads Netcode's RPC handler table, a static field of NetworkManager, by reflection. Each handler
 * whose declaring assembly has a timing owner is replaced with a compiled wrapper. The wrapper
 * calls ModTimer's enter with the bucket index, invokes the original and passes enter's result to
 * exit even when the handler throws. Scan can run again: an entry that still holds its wrapper is
 * skipped, and a handler placed there since is wrapped anew. Restore puts originals back only
 * where this class's wrapper still stands, then forgets every record.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using Unity.Netcode;

namespace PerfWatcher
{
    /// <summary>
    /// Times Netcode's RPC handlers: each handler in the RPC handler table whose code has a timing
    /// owner is swapped for a wrapper of the same delegate type that charges its calls to an
    /// "rpc NAME" bucket of that owner.
    /// </summary>
    internal static class RpcWrap
    {
        public static int Wrapped;
        public static string Error;

        /// <summary>
        /// Both dictionaries are keyed by the table's own keys.
        /// </summary>
        static readonly Dictionary<object, Delegate> _originals = new Dictionary<object, Delegate>();
        static readonly Dictionary<object, Delegate> _wrappers = new Dictionary<object, Delegate>();
        static readonly MethodInfo Enter = typeof(ModTimer).GetMethod(nameof(ModTimer.EnterDynPublic), BindingFlags.Static | BindingFlags.NonPublic);
        static readonly MethodInfo Exit = typeof(ModTimer).GetMethod(nameof(ModTimer.ExitDynPublic), BindingFlags.Static | BindingFlags.NonPublic);

        /// <summary>
        /// Gives null when the field is missing or does not hold an IDictionary.
        /// </summary>
        static IDictionary Table(string name)
        {
            var f = typeof(NetworkManager).GetField(name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            return f != null ? f.GetValue(null) as IDictionary : null;
        }

        public static void Scan()
        {
            IDictionary table, names;
            try
            {
                table = Table("__rpc_func_table");
                // The name table may be missing. Labels then fall back to the handler's method
                // name.
                names = Table("__rpc_name_table");
                if (table == null) { Error = "RPC handler table not found"; return; }
                Error = null;
            }
            catch (Exception e) { Error = "RPC handler table unreadable: " + e.Message; return; }

            // The keys are copied first, so the loop walks a fixed list while it writes to the
            // table.
            foreach (var key in new ArrayList(table.Keys))
            {
                try
                {
                    var h = table[key] as Delegate;
                    // An entry whose handler was replaced since it was wrapped is wrapped again,
                    // and its records are overwritten.
                    if (h == null || (_wrappers.TryGetValue(key, out var w) && ReferenceEquals(w, h))) continue;
                    var owner = ModTimer.OwnerFor(h.Method.DeclaringType != null ? h.Method.DeclaringType.Assembly : null);
                    // A handler with no owner, or one whose bucket cannot be made, is left as it
                    // is and is not timed.
                    if (owner == null) continue;
                    string label = "rpc " + (names != null && names.Contains(key) ? names[key] as string : h.Method.Name);
                    var b = ModTimer.DynBucket(owner, label);
                    if (b == null) continue;
                    var wrapper = Wrap(h, b.Index);
                    table[key] = wrapper;
                    _originals[key] = h;
                    _wrappers[key] = wrapper;
                }
                catch (Exception e) { Error = "couldn't wrap an RPC handler: " + e.Message; }
            }
            // The count covers every entry wrapped and not yet restored, not only this scan's.
            Wrapped = _wrappers.Count;
        }

        /// <summary>A delegate of the handler's own type: enter the bucket, call the original, exit.</summary>
        static Delegate Wrap(Delegate original, int bucket)
        {
            var invoke = original.GetType().GetMethod("Invoke");
            var ps = Array.ConvertAll(invoke.GetParameters(), p => Expression.Parameter(p.ParameterType, p.Name));
            var d = Expression.Variable(typeof(int), "d");
            var body = Expression.Block(new[] { d },
                Expression.Assign(d, Expression.Call(Enter, Expression.Constant(bucket))),
                Expression.TryFinally(Expression.Invoke(Expression.Constant(original), ps), Expression.Call(Exit, d)));
            return Expression.Lambda(original.GetType(), body, ps).Compile();
        }

        /// <summary>Puts the original handlers back where a wrapper still stands.</summary>
        public static void Restore()
        {
            // Errors here are swallowed, and the records are cleared regardless, so a later Scan
            // starts from nothing.
            try
            {
                var table = Table("__rpc_func_table");
                if (table != null)
                    foreach (var kv in _wrappers)
                        if (table.Contains(kv.Key) && ReferenceEquals(table[kv.Key], kv.Value)) table[kv.Key] = _originals[kv.Key];
            }
            catch { }
            _originals.Clear();
            _wrappers.Clear();
            Wrapped = 0;
        }
    }
}
