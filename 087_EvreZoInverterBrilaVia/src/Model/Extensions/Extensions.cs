/*
 * Flattens a tree of menu items into every item, at any depth, that matches a predicate. It uses a
 * fixed-point combinator so that an anonymous lambda can call itself on each item's Children.
 * Matches on one level come first, then the matches under each item in turn. With roots A (child
 * A1) and B, all matching, the result is A, B, A1.
 */
using EvreZo.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvreZo.Inverter.BrilaVia.Model.Extensions
{
    public static class Extensions
    {
        /// <summary>
        /// This delegate takes itself as its argument, which is what lets Y build recursion without
        /// a named method.
        /// </summary>
        delegate Func<A, R> Recursive<A, R>(Recursive<A, R> r);

        static Func<A, R> Y<A, R>(Func<Func<A, R>, Func<A, R>> f)
        {
            // r(r) rebuilds the recursive function on each call rather than ahead of time, so g(g)
            // does not loop forever when it is created.
            Recursive<A, R> g = new Recursive<A, R>(r => a => f(r(r))(a));
            return g(g);
        }

        public static IEnumerable<IMenuItem> Traverse(this IEnumerable<IMenuItem> source, Func<IMenuItem, bool> predicate)
        {
            Func<IEnumerable<IMenuItem>, IEnumerable<IMenuItem>> traverse = Y<IEnumerable<IMenuItem>, IEnumerable<IMenuItem>>(f => items =>
            {
                var results = new List<IMenuItem>(items.Where(predicate));
                // The lambda is called again on each item's Children, so every visited item needs
                // a non-null Children collection (empty for leaves).
                results.AddRange(items.SelectMany(i => f(i.Children)));
                return results;
            });
            return traverse(source);
        }

        /// <summary>
        /// This has the same walk as the IEnumerable overload but returns a List. In both overloads
        /// the result is built eagerly, so the predicate runs once per item at call time.
        /// </summary>
        public static List<IMenuItem> Traverse(this List<IMenuItem> source, Func<IMenuItem, bool> predicate)
        {
            Func<IEnumerable<IMenuItem>, List<IMenuItem>> traverse = Y<IEnumerable<IMenuItem>, List<IMenuItem>>(f => items =>
            {
                var results = new List<IMenuItem>(items.Where(predicate));
                results.AddRange(items.SelectMany(i => f(i.Children)));
                return results;
            });
            return traverse(source);
        }
    }
}
