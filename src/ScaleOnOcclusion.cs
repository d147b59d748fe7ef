/*
 * Each frame casts a ray from the main camera to this object, ignoring the other side's layer, the
 * Ignore Raycast layer and trigger colliders. If the first hit is tagged SeeThrough, the object
 * grows the further inside that occluder's on-screen box it sits, capped at _goalScale. If
 * anything else is hit, it shrinks to zero; with no hit, its scale is left as it is.
 */
using System;
using UnityEngine;

public class ScaleOnOcclusion : MonoBehaviour
{
    [SerializeField] private float _goalScale;
    [SerializeField] private float _edgeDistanceEpsilon;

    private void Update()
    {
        int otherSideLayer = (1 << (this.gameObject.layer == FlipsideHelper.Instance.TopsideLayer ? 
                                        FlipsideHelper.Instance.BotsideLayer : FlipsideHelper.Instance.TopsideLayer));
        int ignoreRaycast = (1 << LayerMask.NameToLayer("Ignore Raycast"));
        int finalMask = ~(otherSideLayer | ignoreRaycast);
        

        Vector3 dirToTarget = transform.position - Camera.main.transform.position;
        
        if (Physics.Raycast(Camera.main.transform.position, Vector3.Normalize(dirToTarget), 
            out RaycastHit hit, dirToTarget.magnitude, finalMask, QueryTriggerInteraction.Ignore))
        {
            if (hit.collider.transform.CompareTag("SeeThrough"))
            {
                Bounds bounds = hit.transform.gameObject.GetComponent<Renderer>().bounds;
                
                Vector2 topRightScreenPos = FlipsideHelper.Instance.WorldToScreenPosition(bounds.center + bounds.extents);
                // Sizes and offsets are half-extents measured from the bounds centre.
                Vector2 centerScreenPos = FlipsideHelper.Instance.WorldToScreenPosition(bounds.center);
                Vector2 objectScreenSize = new Vector2(
                    MathF.Abs(topRightScreenPos.x - centerScreenPos.x),
                    MathF.Abs(topRightScreenPos.y - centerScreenPos.y)
                );

                Vector2 screenPosition = FlipsideHelper.Instance.WorldToScreenPosition(transform.position);
                float diffX = MathF.Abs(centerScreenPos.x - screenPosition.x);
                float diffY = MathF.Abs(centerScreenPos.y - screenPosition.y);
                
                // The margin is the smaller distance to a box edge: half-sizes of 200 by 100 with
                // offsets of 50 and 80 give 20. An epsilon of 40 turns that into 0.5, which is
                // capped at _goalScale and raised to 0 when the object is outside the box.
                float goalScale = MathF.Max(MathF.Min(MathF.Min(objectScreenSize.x - diffX, objectScreenSize.y - diffY)
                                                      / _edgeDistanceEpsilon, _goalScale), 0);
                
                transform.localScale = Vector3.one * goalScale;
            }
            else
            {
                transform.localScale = Vector3.zero;
            }
        }
    }
}
