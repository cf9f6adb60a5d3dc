/*
 * Builds a horizontal orbit from two position layers, one along X and one along Z, with the same
 * curve and speed and the Z layer offset by 0.25. Setup reads the shared frequency from the first
 * layer. DrawUI edits the frequency and both radii and then writes the frequency back into both
 * layers.
 */
using System.Collections.Generic;
using ModSimpleAnimations;
using UnityEngine;

namespace ModSimpleAnimations
{
    /// <summary>
    /// A ModSimpleAnimation that moves an object around in a circle in two dimensions.
    /// The object moves relative to its starting position.
    /// </summary>
    
    [System.Serializable]
    public class OrbitAnimation : ModSimpleAnimation
    {
        /// <summary>
        /// Shared speed that DrawUI copies into both layers after each edit, which keeps the two
        /// layers in step.
        /// </summary>
        [UnityEngine.SerializeField]
        private float m_orbitFrequency = 1;
        protected override void SetAnimationTypeData()
        {
            AnimationPreset = SimpleAnimationPreset.HorizontalCircle;
            m_animationName = "Orbit Position";
            m_helpText = "Moves an object along a horizontal circular path. \n" +
                "The object moves relative to its starting position, with the starting position in the -x/-z corner of the orbit.";
        }

        /// <summary>
        /// Both curves swing from -1 up to 1 and back over one cycle; the Z layer's 0.25 offset is
        /// a quarter of the 0 to 1 offset range, which puts it out of step with the X layer.
        /// </summary>
        public OrbitAnimation() : base()
        {
            // Set up animation

            SimpleAnimationLayer layer1 = new SimpleAnimationLayer()
            {
                AnimationType = SimpleAnimationType.Position,
                AnimationCurve = new AnimationCurve(new Keyframe(0, -1), new Keyframe(0.5f, 1), new Keyframe(1, -1)),
                AnimationAxis = Vector3.right
            };
            SimpleAnimationLayer layer2 = new SimpleAnimationLayer()
            {
                AnimationType = SimpleAnimationType.Position,
                AnimationCurve = new AnimationCurve(new Keyframe(0, -1), new Keyframe(0.5f, 1), new Keyframe(1, -1)),
                AnimationAxis = Vector3.forward,
                AnimationOffset = 0.25f
            };

            AnimationLayers.Add(layer1);
            AnimationLayers.Add(layer2);
        }

        public OrbitAnimation(List<SimpleAnimationLayer> anims) : base(anims)
        {

        }

        public override void Setup()
        {
            if (AnimationLayers != null && AnimationLayers.Count > 0 && AnimationLayers[0] != null)
            {
                m_orbitFrequency = AnimationLayers[0].AnimationSpeed;
            }
        }

        public override void DrawUI(int index = 0)
        {
            // DrawUI expects the two layers built by the default constructor to be at indices 0
            // and 1.
            SimpleAnimationLayer layer1 = AnimationLayers[0];
            SimpleAnimationLayer layer2 = AnimationLayers[1];
            if (layer1 != null && layer2 != null)
            {
                ModEditorGui.InputFloat($"Frequency##{index}", ref m_orbitFrequency);
                // Each radius is one component of a layer's axis, edited in place by ref; the
                // axis's other components are left unchanged.
                ModEditorGui.InputFloat($"X Radius##{index}", ref layer1.AnimationAxis.x);
                ModEditorGui.InputFloat($"Z Radius##{index}", ref layer2.AnimationAxis.z);

                layer1.AnimationSpeed = m_orbitFrequency;
                layer2.AnimationSpeed = m_orbitFrequency;
            }
        }
    }
}
