/*
 * Sets up a continuous rotation as one rotation layer with a linear 0 to 1 curve around the up
 * axis. DrawUI exposes the layer's speed and axis.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ModSimpleAnimations
{
    /// <summary>
    /// A ModSimpleAnimation that rotates an object continuously around an axis.
    /// </summary>
    public class RotateAnimation : ModSimpleAnimation
    {
        protected override void SetAnimationTypeData()
        {
            AnimationPreset = SimpleAnimationPreset.Rotation;
            m_animationName = "Rotate Around Axis";
            m_helpText = "Continuously rotates an object around a given axis. \n" +
                "Frequency is in number rotations around the axis per second.";
        }

        public RotateAnimation() : base()
        {
            // A linear curve from 0 to 1 rises at a steady rate across each cycle, unlike the
            // out-and-back curves of the movement presets.
            SimpleAnimationLayer layer1 = new SimpleAnimationLayer()
            {
                AnimationType = SimpleAnimationType.Rotation,
                AnimationCurve = AnimationCurve.Linear(0, 0, 1, 1),
                AnimationAxis = Vector3.up,
            };
            AnimationLayers.Add(layer1);
        }

        public RotateAnimation(List<SimpleAnimationLayer> anims) : base(anims)
        {

        }

        public override void DrawUI(int index = 0)
        {
            SimpleAnimationLayer layer1 = AnimationLayers[0];

            if (layer1 != null)
            {
                // Frequency edits the layer's AnimationSpeed directly; the help text states it as
                // rotations per second.
                ModEditorGui.InputFloat($"Frequency##{index}", ref layer1.AnimationSpeed);
                ModEditorGui.InputVec3($"Rotate Around Axis##{index}", ref layer1.AnimationAxis);
            }
        }
    }
}
