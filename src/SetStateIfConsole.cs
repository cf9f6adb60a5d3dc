/*
 * Sets active states and component enabled flags once in Awake from inspector-assigned arrays.
 */
using UnityEngine;

public class SetStateIfConsole : MonoBehaviour
{
    [Header("Console")]
    public GameObject[] enable;

    public GameObject[] disable;

    public MonoBehaviour[] enableComponent;

    public MonoBehaviour[] disableComponent;

    [Header("PC")]
    public GameObject[] enable1;

    public GameObject[] disable1;

    public MonoBehaviour[] enableComponent1;

    public MonoBehaviour[] disableComponent1;

    /// <summary>
    /// Only the four arrays under the PC header are read here, in a fixed order: objects are
    /// activated, then deactivated, then components enabled, then disabled. An entry listed in both
    /// an enable and a disable array therefore ends in the disabled state.
    /// </summary>
    private void Awake()
    {
        for (int i = 0; i < enable1.Length; i++)
        {
            enable1[i].SetActive(value: true);
        }
        for (int j = 0; j < disable1.Length; j++)
        {
            disable1[j].SetActive(value: false);
        }
        for (int k = 0; k < enableComponent1.Length; k++)
        {
            enableComponent1[k].enabled = true;
        }
        for (int l = 0; l < disableComponent1.Length; l++)
        {
            disableComponent1[l].enabled = false;
        }
    }
}
