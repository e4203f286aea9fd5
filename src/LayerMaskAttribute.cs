/*
 * Marker attribute with no data; a property drawer can only detect that it is present.
 */
using UnityEngine;

public class LayerMaskAttribute: PropertyAttribute
{

}
