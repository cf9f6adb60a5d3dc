/*
 * Waits lifeTime seconds, shrinks the first child mesh renderer's object to zero scale, and then
 * destroys the whole object.
 */
using System.Collections;
using UnityEngine;


public class DecalDestroyer : MonoBehaviour
{

    public float lifeTime = 5.0f;

    Material m;

    IEnumerator Start()
    {
        yield return new WaitForSeconds(lifeTime);

        MeshRenderer mr = GetComponentInChildren<MeshRenderer>();
        if(mr != null)
        {
            m = mr.sharedMaterial;
            Transform t = mr.gameObject.transform;

            // The scale shrinks by 3 units per second, so a unit scale of length about 1.73 takes
            // about 0.58 seconds; without a renderer the object is destroyed right after the wait.
            while(t.transform.localScale.sqrMagnitude > 0)
            {
                t.localScale = Vector3.MoveTowards(t.localScale, Vector3.zero, 3 * Time.deltaTime);
                yield return 0;
            }
        }

        Destroy(gameObject);
    }
}
