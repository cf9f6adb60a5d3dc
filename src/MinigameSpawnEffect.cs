/*
 * Holds a height curve for spawn drops; StartSpawn currently has an empty body.
 */
using UnityEngine;
using DG.Tweening;

public class MinigameSpawnEffect : MonoBehaviour
{
    public AnimationCurve drop_height_curve;

    public void StartSpawn(GameObject obj, float spawn_time)
    {
    }
}
