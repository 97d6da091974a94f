/*
 * Removes either this object's own GameObject or the assigned Market object when one of its public
 * methods is called.
 */
using MyLife;
using UnityEngine;

public class DestroySelf : MonoBehaviour
{
    public GameObject Market;

    void Start()
    {
    }

    void Update()
    {
    }

    public void DestroyMySelf()
    {
        Destroy(gameObject);
    }

    public void DestroyParent()
    {
        Destroy(Market);
    }
}
