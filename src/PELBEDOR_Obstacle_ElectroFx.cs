/*
 * On Start, creates a stopped particle system as a child at this object's origin. StartFx plays it
 * when an electric wave reaches the obstacle.
 */
using UnityEngine;

public class PELBEDOR_Obstacle_ElectroFx : MonoBehaviour 
{
    public GameObject particleSystemPrefab;
    ParticleSystem particleSystem;

    void Start ()
    {
        GameObject go = Instantiate(particleSystemPrefab) as GameObject;
        go.transform.parent = transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;

        particleSystem = go.GetComponent<ParticleSystem>();
        particleSystem.Stop();
    }

    public void StartFx ()
    {
        particleSystem.Play();
    }

    void	OnEnable ()
    {
        // Stopping it again here turns the effect off each time the object is enabled again.
        if (particleSystem != null)
        {
            particleSystem.Stop();
        }
    }
}
