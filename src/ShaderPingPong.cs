/*
 * Animates the skinned mesh material's _StartPoint each frame, with y sweeping from -2 up to 0.2
 * and back every 4.4 seconds.
 */
using UnityEngine;

public class ShaderPingPong : MonoBehaviour
{
    private Material m;

    private void Start()
    {
        m = GetComponent<SkinnedMeshRenderer>().material;
    }

    private void Update()
    {
        m.SetVector("_StartPoint", new Vector4(0f, -2f + Mathf.PingPong(Time.time, 2.2f), 0f, 0f));
    }
}
