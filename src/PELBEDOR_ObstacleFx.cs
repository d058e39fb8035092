/*
 * Spawns hit effects for an obstacle. A missile hit places one in world space at the hit point,
 * and a player hit attaches one to the player. Each is destroyed after 8 seconds.
 */
using UnityEngine;

public class PELBEDOR_ObstacleFx : MonoBehaviour 
{
    public GameObject playerHitFxPrefab;
    public GameObject missileHitFxPrefab;

    void OnMissileHit(Vector3 pos)
    {
        GameObject go = Instantiate (missileHitFxPrefab) as GameObject;
        
        Debug.Log ("OnMissileHit " + go + " pos " + pos);
        go.transform.position = pos;
        
        Destroy(go, 8.0f);
    }

    void OnObstacleHit(bool withShield)
    {
        GameObject go = Instantiate (playerHitFxPrefab) as GameObject;
        
        go.transform.parent = GameManager.Instance.player.transform;
        
        // The offset is 3.5 up and 2 forward in the player's local space.
        go.transform.localPosition = Vector3.up * 3.5f + Vector3.forward * 2.0f;
        go.transform.rotation = Quaternion.identity;
        
        Destroy(go, 8.0f);
    }
}
