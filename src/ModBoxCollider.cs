/*
 * Exposes a BoxCollider's trigger flag, center and size as mod properties, and forwards every read
 * and write to the collider that SetupComponents finds or adds.
 */
using UnityEngine;

    [ModWikiPageURL("https://workshop.modwiki.example/wiki/Box_Collider_Component")]
    [ModSerialized(typeof(BoxCollider), "Box Collider", "\uF5EF", true , ModBehaviourLoadPriority.Default, ComponentIconColor.Green, "Physics", PummelModTypeFlags.All)]
    [ModCustomGizmo(typeof(ModBoxColliderGizmo), false, true)]
    public class ModBoxCollider : ModBehaviour
    {
        BoxCollider m_boxCollider {
            get { return (BoxCollider)this.Component; }
            set { this.Component = value; }
        }
        /// <summary>
        /// This must run before any property is used, because each property reads the collider
        /// stored through Component.
        /// </summary>
        public override void SetupComponents()
        {
            m_boxCollider = gameObject.GetOrAddCollider<BoxCollider>(GetIndex, GetDisabledInEditor);
        }

        /// <summary>
        /// The `new` keyword hides an inherited member with the same name.
        /// </summary>
        [ModIgnore, ModHideInInspector]
        public new bool isTrigger
        {
            get { return m_boxCollider.isTrigger; }
            set { m_boxCollider.isTrigger = value; }
        }

        public Vector3 center
        {
            get { return m_boxCollider.center; }
            set { m_boxCollider.center = value; }
        }

        public Vector3 size
        {
            get { return m_boxCollider.size; }
            set { m_boxCollider.size = value; }
        }
    }
