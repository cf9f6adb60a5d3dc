using UnityEngine;
using DG.Tweening;
using RTLTMPro;

public class MinigameRoot : MonoBehaviour
{
    /// <summary>
    /// Definition to run, unless minigameAlternateName picks a named alternate.
    /// </summary>
    public MinigameDefinition minigame;
    public string minigameAlternateName; // OR can override which alternate to use

    public void Start()
    {
    }
}
