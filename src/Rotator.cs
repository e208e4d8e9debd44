/*
 * Spins its object about its local up axis at rotateSpeed degrees per second, optionally from a
 * random starting angle between 0 and 360.
 */
using UnityEngine;

public class Rotator : MonoBehaviour 
{
    [SerializeField] private float rotateSpeed = 5f;
    [SerializeField] private bool useRandomRotateShift=true;

    void Awake()
    {
        if (useRandomRotateShift)
        {
            var rand = Random.Range(0f, 360f);
            transform.Rotate(Vector3.up, rand);
        }
    }

    void Update()
    {
        transform.Rotate(Vector3.up, rotateSpeed * Time.deltaTime);
    }
}
