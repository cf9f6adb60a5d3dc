using System;
using UnityEngine;
using Random = System.Random;

namespace ModSystem.Logic
{
    [Serializable]
    [ModWikiPageURL("https://workshop.example/wiki/Damage_Player_Action")]
    [ModActionMeta("Damage Player", IconType.Damage, IconColor.MinigameRed, "Damage players on the board.",
        ActionCategory.BoardLogic, PummelModTypeFlags.Map, AdditionalActionUsageFlags.BoardSpaceOnly)]
    public class DamagePlayerAction : BoardPlayerTargetAction
    {
        /// <summary>
        /// These defaults apply to newly created actions; origin is left unset here and filled per
        /// player when the action runs.
        /// </summary>
        [SerializeField] private DamageInstance m_damageInstance = new DamageInstance
        {
            damage = 1,           // Damage to the player
            hitAnim = false,      // Play the flinch animation if the player wasn't killed
            sound = true,         // Play a sound on hit
            volume = 1,           // Sound volume
            ragdoll = true,       // Ragdoll the player instead of flinching
            ragdollVel = 0.5f,    // Velocity of the ragdoll
            blood = true,         // Spawn blood
            bloodVel = 4,         // Velocity of blood
            bloodAmount = 0.65f,  // Amount of blood based on velocity
            removeKeys = true,    // Make the player drop keys on hit
            details = "Mod Board Space",  // Additional damage description, used in code
        };
        
        public DamagePlayerAction() : base(ModActionType.DamagePlayer) { }

        protected override void PerformEventActionOnPlayer(BoardPlayer player)
        {
            // Set the origin of the damage to be relative to the player.
            // This fixes some issues with the remove keys option.
            m_damageInstance.origin = player.transform.position - Vector3.up;
            // The same instance is reused for every player, so its origin is overwritten before
            // each hit.
            player.ApplyDamage(m_damageInstance);
        }

        /// <summary>
        /// The 4.2 second wait applies only when ragdoll is enabled; flinch-only damage keeps the
        /// base timing.
        /// </summary>
        public override ModActionExecutionTime GetExecutionTime(Random random)
        {
            // Ragdolls take 4.2 seconds, but flinching ends instantly.
            // We use ragdolling as a way to indicate to users for how long to wait until the post damage difficult terrain is safe
            if (m_damageInstance.ragdoll)
            {
                return new ModActionExecutionTime(0f, 4.2f);
            }
            return base.GetExecutionTime(random);
        }

        public override void DrawInspector()
        {
            base.DrawInspector();

            ModEditorGui.HelpMarker("How much damage to deal to the player.");
            // The slider keeps damage between 1 and 30, so an action never deals zero damage.
            m_damageInstance.damage = ModEditorGui.InputSliderInt("Damage", m_damageInstance.damage, 1, 30);
            ModEditorGui.HelpMarker("If the damage is not fatal, visually kill the player. This makes them ragdoll and respawn on the board space.\nIf the damage is fatal, they will ragdoll regardless of this setting and spawn at a graveyard space.");
            ModEditorGui.InputBool("Ragdoll", ref m_damageInstance.ragdoll);
            // Ragdoll and flinch are mutually exclusive in the editor, so hitAnim is offered only
            // when ragdoll is off.
            if (m_damageInstance.ragdoll)
            {
                ImGui.Indent();
                ModEditorGui.HelpMarker("Velocity of the ragdoll when it is created.");
                ModEditorGui.InputSliderFloat("Ragdoll Velocity", ref m_damageInstance.ragdollVel, 0f, 20f);
                ImGui.Unindent();
            }
            else
            {
                ModEditorGui.HelpMarker("Play a flinch animation when the player is damaged.");
                ModEditorGui.InputBool("Flinch Animation", ref m_damageInstance.hitAnim);
            }

            ModEditorGui.HelpMarker("Make the player drop three keys when they are damaged. \nThe player will always drop a third of their keys if their health drops below zero, regardless of this setting.");
            ModEditorGui.InputBool("Drop Keys", ref m_damageInstance.removeKeys);

            ModEditorGui.HelpMarker("Spawn blood when the player is damaged.");
            ModEditorGui.InputBool("Blood", ref m_damageInstance.blood);
            if (m_damageInstance.blood)
            {
                ImGui.Indent();
                ModEditorGui.HelpMarker("Velocity of the blood when it is created.");
                ModEditorGui.InputSliderFloat("Blood Velocity", ref m_damageInstance.bloodVel, 0f, 20f);
                ModEditorGui.HelpMarker("Influence the amount of blood to spawn. Higher numbers result in more blood particles.");
                ModEditorGui.InputSliderFloat("Blood Amount", ref m_damageInstance.bloodAmount, 0f, 4f);
                ImGui.Unindent();
            }

            ModEditorGui.HelpMarker("Play a sound when the player is damaged.");
            ModEditorGui.InputBool("Play Sound", ref m_damageInstance.sound);
            if (m_damageInstance.sound)
            {
                ImGui.Indent();
                ModEditorGui.HelpMarker("Volume of the sound played.");
                ModEditorGui.InputSliderFloat("Volume", ref m_damageInstance.volume, 0f, 1f);
                ImGui.Unindent();
            }
        }
    }
}
