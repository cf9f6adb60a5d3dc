/*
 * Plays a receive sound when it spawns, then spins around its up axis every frame. After lifeTime
 * seconds it fires the Animator's "Despawn" trigger. AnimationFinished then destroys the object.
 */
using System.Collections;
using UnityEngine;

public class ObjectRecieve : MonoBehaviour
{
    public float rotateSpeed = 100;
    public float lifeTime = 2;
    public Animator animator;
    public AudioClip recieveSound;

    private IEnumerator Start()
    {
        AudioSystem.PlayOneShot(recieveSound, 0.5f);
        yield return new WaitForSeconds(lifeTime);
        animator.SetTrigger("Despawn");
    }

    void Update()
    {
        transform.Rotate(Vector3.up, Time.deltaTime * rotateSpeed);
    }

    public void AnimationFinished()
    {
        Destroy(gameObject);
    }
}
