/*
 * Converts a YAML sequence whose first two nodes are scalars into a Vector2 (first node is x,
 * second is y), returning zero when the sequence is null.
 */
using System.Globalization;
using UnityEngine;

public class YamlVectorReader
{
    public static Vector2 ParseVector2X0Y1Variant3(Selravex.Yaml.Sequence sequence)
    {
        Vector2 result;
        result = new UnityEngine.Vector2();
        result = UnityEngine.Vector2.zero;
        if (sequence != null)
        {
            Logger.Log((object)string.Format("<{0}>", (object)sequence.GetType()));
            // Invariant culture makes "1.5" parse as 1.5 on any locale; a missing or non-scalar
            // node throws.
            result.x = float.Parse(((Selravex.Yaml.Scalar)(object)sequence.nodesInside[0]).text, CultureInfo.InvariantCulture);
            result.y = float.Parse(((Selravex.Yaml.Scalar)(object)sequence.nodesInside[1]).text, CultureInfo.InvariantCulture);
        }
        return result;
    }

    public YamlVectorReader()
    {

    }
}
