/*
 * Generic table holder plus linear lookups over IList rows: First and FirstIndex match one key,
 * and Where collects every row sharing a group key.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;

namespace Braralio {
  public abstract class BaseTable<TData> {
    public TData[] stockz;
  }

  public static class LoadableDataExtension {
    public static TData First<TData, TKey>(this IList<TData> arr, TKey key) 
      where TData : class, IDataForFind<TKey> {
      var length = arr.Count;
      for (var i = 0; i < length; i++) {
        var t = arr[i];
        // object.Equals accepts null keys and compares boxed value types by value, and the first
        // match wins, so later duplicates are never returned.
        if (object.Equals(t.key, key)) {
          return t;
        }
      }

      return null;
    }

    public static int FirstIndex<TData, TKey>(this IList<TData> arr, TKey key) 
        where TData : class, IDataForFind<TKey> {
      var length = arr.Count;
      for (var i = 0; i < length; i++) {
        if (object.Equals(arr[i].key, key)) {
          return i;
        }
      }

      return -1;
    }

    public static TData[] Where<TData, TKey>(this IList<TData> arr, TKey key) 
      where TData : IDataForWhere<TKey> {
      // Passes a lambda, so LINQ's predicate overload runs, keeping table order; no match gives an
      // empty array.
      return arr.Where(p => p.groupKey.Equals(key)).ToArray();
    }
  }
}
