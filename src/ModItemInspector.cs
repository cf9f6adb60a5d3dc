/*
 * Draws the inspector for a mod item as collapsible sections whose presence depends on the item
 * type: general, weapon, pickup, held, usage and drop settings. Most fields are drawn by name
 * through DrawValue on the reflected component. The item is read again after each field, so later
 * sections follow values changed earlier in the same frame. Pickup items hide the slot, held and
 * drop options, and their unique-pickup flag and priority are reset. Several timers are clamped
 * after input, and each action trigger is edited through a local copy and written back.
 */
using System;
using System.Linq;
using ImGuiNET;
using UnityEngine;

public class ModItemInspector : ModInspector //Mustn't have the same name as another ModXInspector script - They are found automatically by name
{
    public void OnInspector(ModReflectedType component)
    {
        ModItem item = (ModItem)component.GetTarget();
        // A single label, built from the item's GameObject name, shared by all four trigger
        // editors below.
        string uniqueActionLabel = $"\uf1b2 {item.gameObject.name} \uf723 Item";
        if(ImGui.CollapsingHeader("General Settings"))
        {
            ImGui.Indent(16);

            ModEditorGui.HelpMarker("How this item will be used and interacted with. Affects the item's behaviour and the options available. See the wiki for more info.");
            ModEditorGui.DrawValue("ItemType", component);

            // Pickup items get no slot, and the hold animation check below also leaves out Worn
            // items.
            if(item.ItemType != ModItemType.Pickup)
            {
                ModEditorGui.HelpMarker("What slot the the player will hold the item in. Affects where the item is held visually on the player. The player can only hold one item per slot.\n\nDefaults:\nCarried: Right Hand\nWeapon: Right Hand\nWorn: Back");
                ModEditorGui.DrawValue("ItemSlot", component);
            }
            if(item.ItemType != ModItemType.Worn && item.ItemType != ModItemType.Pickup)
            {
                ModEditorGui.HelpMarker("What animation should the player use to hold the item.\n\nDefaults:\nCarried: One Handed Carry\nWeapon (Gun): Two Handed Weapon\nWeapon (Melee): One Handed Carry");
                ModEditorGui.DrawValue("ItemHoldAnimation", component);
            }
            ModEditorGui.HelpMarker("A prefab containing the visuals of the item. This is what the item looks like when held and dropped (unless Unique Drop Prefab is used).");
            ModEditorGui.DrawValue("ItemPrefab", component);

            if (item.ItemType != ModItemType.Pickup)
            {
                ModEditorGui.HelpMarker("When the item is dropped on the ground use a separate prefab visual.");
                ModEditorGui.DrawValue("UniqueDropPrefab", component);

                // DroppedItemPrefab shows only while UniqueDropPrefab is set; turning the option
                // off hides the stored prefab without clearing it.
                if (item.UniqueDropPrefab)
                {
                    ImGui.Indent(16);
                    ModEditorGui.DrawValue("DroppedItemPrefab", component);
                    ImGui.Unindent(16);
                }
            }

            ModEditorGui.HelpMarker("Default item type colors\nCarried: Purple\nWeapon: Gold\nWorn: Green\nPickup: Blue");
            ModEditorGui.DrawValue("ItemBeaconColor", component);
            if(item.ItemBeaconColor == ItemBeaconColorMode.Custom)
            {
                ImGui.Indent(16);
                ModEditorGui.HelpMarker("The alpha value of the color is not used. Use black to hide the beacon entirely.");
                ModEditorGui.DrawValue("CustomItemBeaconColor", component);
                ImGui.Unindent(16);
            }

            ImGui.Unindent(16);
        }
        if(item.ItemType == ModItemType.Weapon)
        {
            if (ImGui.CollapsingHeader("Weapon Settings"))
            {
                ModEditorGui.DrawValue("WeaponType", component);
                // Melee weapons use DrawMeleeInspector on the same WeaponInfo; every other weapon
                // type uses DrawInspector.
                if (item.WeaponType == WeaponItemUsage.Melee)
				{
                    item.WeaponInfo.DrawMeleeInspector();
				}
				else
				{
					item.WeaponInfo.DrawInspector();
				}
            }
        }

        if(ImGui.CollapsingHeader("Pickup Settings"))
        {
            ImGui.Indent(16);
            ModEditorGui.HelpMarker("The sound to play when picking up the item.\n\nDefaults:\nCarried: Generic\nWeapon (Gun): Gun Equip\nWeapon (Melee): Equip Armor\nWorn: Equip Armor");
            ModEditorGui.DrawValue("PickupSoundType", component);
            // For pickups these options are hidden and forced to false and 0 on every draw, so
            // values set while the item had another type are cleared once it becomes a pickup.
            if (item.ItemType != ModItemType.Pickup)
            {
                ModEditorGui.HelpMarker("Don't pick up if already holding an item in the same slot.");
                ModEditorGui.DrawValue("UniquePickup", component);
                ModEditorGui.HelpMarker("If holding this item, the player can only pick up another item if it has the same or greater priority than this.");
                ModEditorGui.DrawValue("ItemPickupPriority", component);
            }
            else
            {
                item.UniquePickup = false;
                item.ItemPickupPriority = 0;
            }
            // Copied to a local because a property cannot be passed by ref; it is assigned back
            // after editing so changes made in the trigger editor reach the item.
            ModSystem.Logic.ModLogicTrigger triggerPickup = item.OnPickupTrigger;
            ModEditorGui.InputModLogicTrigger("'On Pickup' Actions", ref triggerPickup, "Item", "Player", false, ModSystem.Logic.ModActionTargets.Advanced, AdditionalActionUsageFlags.None, true, "On Pickup", uniqueActionLabel);
            item.OnPickupTrigger = triggerPickup;
            ImGui.Unindent(16);
        }

        // Everything below applies only to items that can be held, meaning every type except
        // Pickup.
        if(item.ItemType != ModItemType.Pickup)
        {
            if(ImGui.CollapsingHeader("Held Settings"))
            {
                ImGui.Indent(16);
                ModEditorGui.HelpMarker("An offset to apply to the position of the item when it is held. If the item is a strange shape or should be held differently given the Item Slot and Item Hold Animation, you can adjust its positioning here.\n\nIt may be easier to adjust the position of the child gameobjects inside of the 'Item Prefab' being used.");
                ModEditorGui.DrawValue("HeldPositionOffset", component);
                ModEditorGui.HelpMarker("An Euler x, y, z rotation to apply to the item when held. \n\nIt may be easier to adjust the rotation of the child gameobjects inside of the 'Item Prefab' being used.");
                ModEditorGui.DrawValue("HeldRotationOffset", component);
                // InputFloat edits the local by ref, and the result is clamped to at least 0.1, so
                // entering 0 or a negative number stores 0.1.
                float argVal = item.SecondsBetweenHeldAction;
                ModEditorGui.InputFloat("'While Held' Action Delay (s)", ref argVal);
                item.SecondsBetweenHeldAction = Mathf.Max(0.1f, argVal);
                ModSystem.Logic.ModLogicTrigger triggerHeld = item.OnWhileHeldTrigger;
                ModEditorGui.InputModLogicTrigger("'While held' Actions", ref triggerHeld, "Item", "Player", false, ModSystem.Logic.ModActionTargets.Advanced, AdditionalActionUsageFlags.None, true, "While Held", uniqueActionLabel);
                item.OnWhileHeldTrigger = triggerHeld;
                ImGui.Unindent(16);
            }

            // Usage settings exist only for carried items and weapons, so Worn items get held and
            // drop settings but no usage settings.
            if(item.ItemType == ModItemType.Carried || item.ItemType == ModItemType.Weapon)
            {
                if (ImGui.CollapsingHeader("Usage Settings"))
                {
                    ImGui.Indent(16);
                    ModEditorGui.HelpMarker("The minimum time in seconds between each use of this item.");
                    ModEditorGui.DrawValue("Cooldown", component);
                    // Clamped the same way as the held delay, so Cooldown is at least 0.1 after
                    // every draw.
                    item.Cooldown = Mathf.Max(0.1f, item.Cooldown);
                    ModEditorGui.HelpMarker("Make this item drop after a limited number of uses.\nCombine with 'Drop Settings > Disappear When Dropped' to destroy an item after its uses are up.");
                    ModEditorGui.DrawValue("HasLimitedUses", component);
                    if (item.HasLimitedUses)
                    {
                        ImGui.Indent(16);
                        ModEditorGui.DrawValue("DropAfterUses", component);
                        ImGui.Unindent(16);
                    }
                    ModSystem.Logic.ModLogicTrigger triggerUse = item.OnUseTrigger;
                    ModEditorGui.InputModLogicTrigger("'On Use' Actions", ref triggerUse, "Item", "Player", false, ModSystem.Logic.ModActionTargets.Advanced, AdditionalActionUsageFlags.None, true, "On Use", uniqueActionLabel);
                    item.OnUseTrigger = triggerUse;
                    ImGui.Unindent(16);
                }
            }

            if(ImGui.CollapsingHeader("Drop Settings"))
            {
                ImGui.Indent(16);
                ModEditorGui.HelpMarker("Is the player allowed to use the drop item key (E by default) to drop the item?\nOther settings and actions can still force the item to drop; this only restricts the player's ability to drop it manually.");
                ModEditorGui.DrawValue("CanBeDropped", component);
                ModEditorGui.HelpMarker("Force the item to be dropped after some number of seconds from when it was picked up.");
                ModEditorGui.DrawValue("AutoDropAfterTime", component);
                if (item.AutoDropAfterTime)
                {
                    ImGui.Indent(16);
                    // Edited through a local for the same by-ref reason, and the value is stored
                    // as entered.
                    float argVal = item.DropAfterTime;
                    ModEditorGui.InputFloat("Drop After Time (s)", ref argVal);
                    item.DropAfterTime = argVal;
                    ImGui.Unindent(16);
                }

                // DisappearWhenDropped is offered only if some way of dropping is on. DropOnDeath
                // is read here before its own checkbox is drawn below, so ticking it shows this
                // option from the next frame.
                if (item.CanBeDropped || item.AutoDropAfterTime || item.DropOnDeath)
                {
                    ModEditorGui.HelpMarker("Destroy the item when it is dropped, rather than dropping it on the ground to be picked up again.");
                    ModEditorGui.DrawValue("DisappearWhenDropped", component);
                }
                ModEditorGui.HelpMarker("Force the item to be dropped when the player holding it is killed.");
                ModEditorGui.DrawValue("DropOnDeath", component);
                ModSystem.Logic.ModLogicTrigger triggerDrop = item.OnDropTrigger;
                ModEditorGui.InputModLogicTrigger("'On Drop' Actions", ref triggerDrop, "Item", "Player", false, ModSystem.Logic.ModActionTargets.Advanced, AdditionalActionUsageFlags.None, true, "On Drop", uniqueActionLabel);
                item.OnDropTrigger = triggerDrop;
                ImGui.Unindent(16);
            }
        }
    }
}
