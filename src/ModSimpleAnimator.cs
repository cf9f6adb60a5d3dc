/*
 * Exposes a SimpleAnimator's settings to mods and keeps a serialized list of animation wrappers in
 * step with the animator's layers. Adding or removing a wrapper also adds or removes the layers
 * that wrapper returns. Assigning Animations replaces the list and adds every wrapper's layers.
 */
using ModSystem.Logic;
using System.Collections.Generic;
using UnityEngine;

[ModSerialized(typeof(SimpleAnimator), "Simple Animator", "\uF144", true, ModBehaviourLoadPriority.Default, ComponentIconColor.White, "Gameplay", PummelModTypeFlags.All, true)]
[ModWikiPageURL("https://wiki.example/wiki/Simple_Animator_Component")]
[ModCustomInspector(typeof(ModSimpleAnimatorInspector))]
[DisallowMultipleComponent]

[ModAPI(null)]
public class ModSimpleAnimator : ModBehaviour
{
    private SimpleAnimator m_simpleAnimator { get { return (SimpleAnimator)Component; } set { Component = value; } }

    public bool UseLocalPosition { get => m_simpleAnimator.UseLocalPosition; set => m_simpleAnimator.UseLocalPosition = value; }

    public bool UseLocalRotation { get => m_simpleAnimator.UseLocalRotation; set => m_simpleAnimator.UseLocalRotation = value; }

    public bool UseLateUpdate { get => m_simpleAnimator.UseLateUpdate; set => m_simpleAnimator.UseLateUpdate = value; }

    public float TimeOffset { get => m_simpleAnimator.TimeOffset; set => m_simpleAnimator.TimeOffset = value; }



    [SerializeField, SerializeReference]
    private List<ModSimpleAnimations.ModSimpleAnimation> m_simpleAnimations = new List<ModSimpleAnimations.ModSimpleAnimation>();

    /// <summary>
    /// The getter returns a copy, so changes to the returned array leave the stored list untouched.
    /// </summary>
    public ModSimpleAnimations.ModSimpleAnimation[] Animations { get => m_simpleAnimations.ToArray(); set { m_simpleAnimations = new List<ModSimpleAnimations.ModSimpleAnimation>(value); foreach (var anim in m_simpleAnimations) m_simpleAnimator.AddAnimationLayers(anim.GetAnimationLayers()); } }


    public override void SetupComponents()
    {
        m_simpleAnimator = gameObject.GetOrAddBehaviour<SimpleAnimator>(GetIndex, GetDisabledInEditor);
        // Server control is switched on before SetupForUse, which runs only when the animator is
        // enabled; a disabled animator is left unprepared here.
        m_simpleAnimator.SetServerControlState(true);
        if (m_simpleAnimator.enabled)
        {
            m_simpleAnimator.SetupForUse();
        }
        base.SetupComponents();
    }

    private void OnPostDuplicate()
    {
        SetupComponents();
        // After duplication the animator is rebuilt first, and only then does each wrapper run
        // Setup against it.
        foreach (var anim in m_simpleAnimations)
        {
            anim.Setup();
        }
    }

    /// <summary>
    /// Returns the live list, so adding or removing through it skips the animator layer updates
    /// that AddAnimation and RemoveAnimation perform.
    /// </summary>
    public List<ModSimpleAnimations.ModSimpleAnimation> GetAnimations()
    {
        return m_simpleAnimations;
    }

    public void AddAnimation(ModSimpleAnimations.ModSimpleAnimation layerWrapper)
    {
        m_simpleAnimator.AddAnimationLayers(layerWrapper.GetAnimationLayers());
        m_simpleAnimations.Add(layerWrapper);
    }

    public void RemoveAnimation(ModSimpleAnimations.ModSimpleAnimation layerWrapper)
    {
        m_simpleAnimator.RemoveAnimationLayers(layerWrapper.GetAnimationLayers());
        m_simpleAnimations.Remove(layerWrapper);
    }
}
