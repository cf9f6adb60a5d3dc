using System;
using UnityEngine;

namespace ModSystem.Logic
{
    [Serializable]
    [ModWikiPageURL("https://workshop.example/wiki/Kill/Destroy_Action")]
    [ModActionMeta("Kill/Destroy", IconType.Skull, IconColor.ShadowQualityGrey, "Kill players and destroy objects.", ActionCategory.Utility, PummelModTypeFlags.All, AdditionalActionUsageFlags.None)]
    public class KillAction : TargetAction
    {
        public KillAction() : base(ModActionType.Kill) { }

        protected override void ExecuteOnTarget(Component component)
        {
            if (component == null)
            {
                Debug.LogWarning("Target of Kill action was null. Ignoring...");
                return;
            }

            if (component is SimpleModPlayer modPlayer)
            {
                // Only the owning client kills a player, so the kill runs once.
                if (modPlayer.IsOwner)
                {
                    modPlayer.KillPlayer(null);
                }
            }
            else if (component is ModItem modItem)
            {
                // If the item sits under a ModItemTrigger, the whole trigger is hidden; an item
                // with no parent is hidden on its own.
                if (modItem.transform.parent != null && modItem.transform.parent.TryGetComponent(out ModItemTrigger _))
                {
                    MarkTransformAsDestroyed(modItem.transform.parent);
                    modItem.transform.parent.gameObject.SetActive(false);
                }
                else
                {
                    MarkTransformAsDestroyed(modItem.transform);
                    modItem.transform.gameObject.SetActive(false);
                }
            }
            else if (component.GetComponentInParent<SimpleModPlayer>() != null)
            {
                Debug.LogWarning("Ignoring the Kill/Destroy action on gameobject " + component.gameObject.name + " as it is part of a player's visuals.");
            }
            /* Board player component is the visuals of a BoardPlayer
             *
             * If we get this as a target, we call the kill procedures on the parent player's instead. This gets around
             * a PNRE exception thrown by this action if you attempt to kill player visuals
             */
            else if (component is ModBoardPlayer modBoardPlayer)
            {
                modBoardPlayer.Player.KillPlayer(null, modBoardPlayer.transform.position, 0);
            }
            else if (component is ModBoardSpace)
            {
                Debug.LogWarning("KillAction does not support BoardNode as a target.");
            }
            else if (component is MonoBehaviour monoBehaviour)
            {
                MarkTransformAsDestroyed(monoBehaviour.transform);
                monoBehaviour.gameObject.SetActive(false);
            }
            else if (component is Transform transform)
            {
                MarkTransformAsDestroyed(transform);
                transform.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Only logs when the object has no ModTransform; deactivation still happens.
        /// </summary>
        private void MarkTransformAsDestroyed(Transform transform)
        {
            if (transform.TryGetComponent<ModTransform>(out var modTransform))
            {
                modTransform.MarkAsDestroyed();
            }
            else
            {
                Debug.Log("<color=red>Couldn't get ModTransform on gameobject " + transform.gameObject.name + "</color>");
            }
        }

        protected override string GetAdvancedTargetLabel()
        {
            return "Transforms to Destroy";
        }
    }
}
