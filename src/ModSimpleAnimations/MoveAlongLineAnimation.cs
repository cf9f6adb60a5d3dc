/*
 * Sets up a back-and-forth movement along one line, stored as a single position layer whose
 * AnimationAxis is the line direction scaled by the distance. Setup splits a loaded axis into
 * distance and direction. DrawUI lets both be edited and then rebuilds the axis from them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ModSimpleAnimations
{
    /// <summary>
    /// A ModSimpleAnimation that moves an object back and forth along a defined line.
    /// </summary>
    
    [System.Serializable]
    public class MoveAlongLineAnimation : ModSimpleAnimation
    {
        /// <summary>
        /// Working copies edited in the UI; only DrawUI writes them into the layer.
        /// </summary>
        private float m_movementDistance = 1;
        private UnityEngine.Vector3 m_direction = UnityEngine.Vector3.up;
        protected override void SetAnimationTypeData()
        {
            AnimationPreset = SimpleAnimationPreset.VerticalBounce;
            m_animationName = "Move Along Line";
            m_helpText = "Moves an object back and forth smoothly along a line. \n" +
                "The line is defined by a direction vector from the object's starting point. \n" +
                "The distance describes how far the object moves along the line before returning.";
        }

        public MoveAlongLineAnimation() : base()
        {
            // The curve is 0 at the start, 1 halfway and 0 again at the end, giving one
            // out-and-back pass per cycle.
            SimpleAnimationLayer layer1 = new SimpleAnimationLayer()
            {
                AnimationType = SimpleAnimationType.Position,
                AnimationCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0))
            };
            AnimationLayers.Add(layer1);
        }

        public MoveAlongLineAnimation(List<SimpleAnimationLayer> anims) : base(anims)
        {

        }

        /// <summary>
        /// Called by the list constructor; an axis of (0, 2, 0) gives distance 2 and direction (0,
        /// 2, 0).
        /// </summary>
        public override void Setup()
        {
            if (AnimationLayers != null && AnimationLayers.Count > 0 && AnimationLayers[0] != null)
            {
                m_movementDistance = AnimationLayers[0].AnimationAxis.magnitude;
                m_direction = AnimationLayers[0].AnimationAxis;
            }
        }

        public override void DrawUI(int index = 0)
        {
            if (AnimationLayers != null && AnimationLayers.Count > 0)
            {

                SimpleAnimationLayer layer1 = AnimationLayers[0];

                if (layer1 != null)
                {
                    ModEditorGui.InputFloat($"Frequency##{index}", ref layer1.AnimationSpeed);

                    ModEditorGui.InputFloat($"Distance along line##{index}", ref m_movementDistance);
                    ModEditorGui.InputVec3($"Direction of line##{index}", ref m_direction);

                    // The direction is normalized before scaling, so its own length is ignored:
                    // direction (0, 2, 0) with distance 3 gives axis (0, 3, 0), and a zero
                    // direction gives a zero axis.
                    layer1.AnimationAxis = m_direction.normalized * m_movementDistance;
                }
            }
        }
    }
}
