/*
 * Marker attribute with no data, placed on int fields that hold layer numbers.
 */
using UnityEngine;

public class LayerAttribute: PropertyAttribute
{
    public LayerAttribute() { }
}
