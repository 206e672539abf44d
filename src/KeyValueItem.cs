/*
 * Holds one grouped key/value entry with a duration, read-only outside its assembly because every
 * setter is internal.
 */
using System;
using UnityEngine;
public sealed class KeyValueItem{
private string group;
private string key;
private string itemValue;
private TimeSpan duration;
public string Key {
get {return key  ; }
internal set { key = value;}
}
/// <summary>
/// Renders a quoted pair: key a with value b gives "a": "b".
/// </summary>
public override string ToString () {
return string.Format ( "\"{0}\": \"{1}\"" , Key , Value );
}
public string Group {
get {return group  ; }
internal set { group = value;}
}
public string Value {
get {return itemValue  ; }
internal set { itemValue = value;}
}
public TimeSpan Duration {
get {return duration  ; }
internal set { duration = value;}
}
}
