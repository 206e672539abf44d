/*
 * Holds at most one lazily created instance per type, shared across every GetOrCreate call for the
 * same type, then lets callers tick all Tickable entries and disposes the disposable ones with the
 * state.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public sealed class DeserializationState : global::System.IDisposable
{
  public void Dispose()
  {
    foreach (IDisposable lDisposable in entries.Values.OfType<IDisposable>())
    {
      lDisposable.Dispose();
    }
  }

  private readonly IDictionary<Type, object> entries = new Dictionary<Type, object>();

  public T GetOrCreate<T>() where T : class, new()
  {
    object lEntry;
    // The first request for a type creates and stores it, and later requests return that same
    // instance.
    if (!entries.TryGetValue(typeof(T), out lEntry))
    {
      lEntry = Activator.CreateInstance<T>();
      entries.Add(typeof(T), lEntry);
    }
    return (T)lEntry;
  }

  public void TickAllEntries()
  {
    foreach (Tickable lTickable in entries.Values.OfType<Tickable>())
    {
      lTickable.Tick();
    }
  }
}
