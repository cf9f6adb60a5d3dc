/*
 * Defines an animation built from any number of user-edited layers and draws an editor UI for it.
 * DrawUI has a button that appends a default layer. It then draws a closeable header for each
 * layer through DrawAnimationLayerUI, and after the loop removes a layer whose header was closed.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace ModSimpleAnimations
{
    /// <summary>
    /// A ModSimpleAnimation that lets you specify any amount of animation layers.
    /// There is no default behaviour for this animation type.
    /// </summary>
    
    [System.Serializable]
    public class CustomAnimation : ModSimpleAnimation
    {
        /// <summary>
        /// Sets the preset, name and help text kept by the base class; both base constructors call
        /// this before any layers are assigned.
        /// </summary>
        protected override void SetAnimationTypeData()
        {
            AnimationPreset = SimpleAnimationPreset.Custom;
            m_animationName = "Custom Animation";
            m_helpText = "Animate this object freely using animation layers. \n" +
                "Each layer applies some movement or rotation to the object as defined by that layer's settings and animation curve.";
        }

        /// <summary>
        /// A new custom animation starts with one default layer.
        /// </summary>
        public CustomAnimation() : base()
        {
            AnimationLayers.Add(new SimpleAnimationLayer());
        }

        public CustomAnimation(List<SimpleAnimationLayer> anims) : base(anims)
        {
        }

        public override void DrawUI(int index = 0)
        {
            // Removal waits until after the loop so the list is not changed while it is being
            // indexed; if several headers are closed in one call, only the last one is removed.
            SimpleAnimationLayer layerToRemove = null;

            if (ImGui.Button("Add Animation Layer"))
            {
                AnimationLayers.Add(new SimpleAnimationLayer());
            }

            for(int i = 0; i < AnimationLayers.Count; i++)
            {
                if (!DrawAnimationLayerUI(AnimationLayers[i], i))
                {
                    layerToRemove = AnimationLayers[i];
                }
            }

            if (layerToRemove != null)
            {
                AnimationLayers.Remove(layerToRemove);
            }
        }

        /// <summary>
        /// Returns false only when the header's close button clears open; while the header is
        /// expanded, the layer's fields are edited in place.
        /// </summary>
        private bool DrawAnimationLayerUI(SimpleAnimationLayer layer, int index)
        {
            bool open = true;

            if (ImGui.CloseableCollapsingHeader($"Animation layer {index + 1}", ref open))
            {
                ImGui.Indent(16);

                // The text after ## is hidden from the label and keeps each layer's widget IDs
                // distinct in ImGui.
                layer.AnimationType =
                    (SimpleAnimationType)ModEditorGui.
                    InputEnum($"Animation Type##{index}", typeof(SimpleAnimationType), ((int)layer.AnimationType));

                ModEditorGui.InputFloat($"Animation Speed##{index}", ref layer.AnimationSpeed);

                ModEditorGui.InputVec3($"Animation Axis##{index}", ref layer.AnimationAxis);

                ModEditorGui.InputBool($"Random Animation Offset##{index}", ref layer.UseRandomAnimationOffset);
                // A fixed offset in the 0 to 1 range can be edited only while the random offset is
                // off.
                if (!layer.UseRandomAnimationOffset) { ModEditorGui.InputSliderFloat($"Animation Offset##{index}", ref layer.AnimationOffset, 0, 1); }
                ModEditorGui.InputCurve($"Animation Curve##{index}", Color.green, layer.AnimationCurve);

                ImGui.Unindent(16);
            }
            if (!open)
            {
                return false;
            }
            return true;
        }
    }
}
