using System.Collections.Generic;
using UnityEngine;

namespace ModSimpleAnimations
{
    /// <summary>
    /// A base class for different simple animations which can be applied with the SimpleMovementAnimation system.
    /// Contains the functionality to define a custom animation layer or list of layers to a object.
    /// The UI system is setup to automatically list all animation layer settings defined here.
    /// </summary>
    [System.Serializable]
    public class ModSimpleAnimation
    {
        [SerializeField]
        [SerializeReference]
        protected List<SimpleAnimationLayer> AnimationLayers = new List<SimpleAnimationLayer>();

        public SimpleAnimationPreset AnimationPreset;

        [SerializeField]
        protected string m_animationName = "Animation";

        [SerializeField]
        protected string m_helpText = "An animation";

        public SimpleAnimationLayer[] AnimationLayersArray
        {
            get
            {
                return AnimationLayers.ToArray();
            }
            set
            {
                AnimationLayers = new List<SimpleAnimationLayer>(value);
            }
        }

        public ModSimpleAnimation()
        {
            // Runs the subclass override before the subclass constructor body, so overrides must
            // only set fields and not rely on state the subclass constructor initializes.
            SetAnimationTypeData();
        }

        public ModSimpleAnimation(List<SimpleAnimationLayer> layers)
        {
            SetAnimationTypeData();
            // The given list is used directly, not copied, so the caller and this animation share
            // it.
            AnimationLayers = layers;
            // Setup runs after the layers are assigned so subclasses can derive their editor
            // fields from loaded layers; the parameterless constructor never calls it.
            Setup();
        }

        public virtual void Setup()
        {

        }

        public string GetAnimationName()
        {
            return m_animationName;
        }

        public string GetHelpText()
        {
            return m_helpText;
        }

        public List<SimpleAnimationLayer> GetAnimationLayers()
        {
            return AnimationLayers;
        }

        public virtual void DrawUI(int index)
        {

        }

        protected virtual void SetAnimationTypeData()
        {

        }
    }
}
