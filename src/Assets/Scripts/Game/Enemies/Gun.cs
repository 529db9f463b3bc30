/*
 * Passes a shoot request on to the Enemy component of its parent transform.
 */
using UnityEngine;

public class Gun : MonoBehaviour
{
    public void shoot()
    {
        base.transform.parent.GetComponent<Enemy>().shoot();
    }

    private void Start()
    {
    }

    private void Update()
    {
    }
}
