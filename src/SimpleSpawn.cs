/*
 * Plays a despawn animation through the Animator's Despawn trigger, and destroys the whole
 * GameObject when AnimationFinished is called.
 */
using UnityEngine;

public class SimpleSpawn : MonoBehaviour
{
    private Animator animator;

    private void Start()
    {
        animator = GetComponent<Animator>();
    }

    public void Despawn()
    {
        animator.SetTrigger("Despawn");
    }

    public void AnimationFinished()
    {
        Object.Destroy(base.gameObject);
    }
}
