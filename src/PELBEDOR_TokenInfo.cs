using UnityEngine;

public class PELBEDOR_TokenInfo : MonoBehaviour
{
    public enum TokenType
    {
        INTERNAL,
        FLAT,
        EXTERNAL,

        INTERNAL_TO_FLAT,
        FLAT_TO_INTERNAL,
        FLAT_TO_EXTERNAL,
        EXTERNAL_TO_FLAT
    };

    public TokenType tokenType;
    // how much we "squeeze" the tube at the center (only for "internal")
    public float radius;
    // how much is the radius after the center
    // (for example Radius+Squeeze for "internal" tokens to make full
    // the "external" tube, just Radius for "internal to flat")    
    public float radiusEnd;
    [System.NonSerialized]
    public Quaternion q;
    [System.NonSerialized]
    public float angle;


    /// <summary>
    /// linearTrasversal is scaled so that 1 means 180 degrees around the tangent. The radius blends
    /// from radius to radiusEnd as longitudinal goes from 0 to 1. For example, radius 2, radiusEnd
    /// 4 and longitudinal 0.5 give 3.
    /// </summary>
    public static void Compute3dWorldData(Vector3 tokenCenterPos, float linearTrasversal, float longitudinal, Vector3 tokenTangent, PELBEDOR_TokenInfo tokenTube, out Vector3 worldPos, out Vector3 normal) {
        float rotation = linearTrasversal * 180;

        worldPos = tokenCenterPos + Quaternion.AngleAxis(rotation, tokenTangent) * Vector3.down * (tokenTube.radius + (tokenTube.radiusEnd - tokenTube.radius) * longitudinal);

        // The point lies along the rotated down vector, so the rotated up vector faces back toward
        // the tube axis.
        normal = Quaternion.AngleAxis(rotation, tokenTangent) * Vector3.up;
        normal.Normalize();
    }

    // Use this for initialization
    void Awake()
    {
        // This is the slope of the radius change over the Token's Length. A zero Length divides by
        // zero.
        angle = Mathf.Atan((radiusEnd - radius) / GetComponent<Token>().Length) * 180 / Mathf.PI;
        q = Quaternion.AngleAxis(angle, Vector3.right);
    }
}
