/*
 * Announces that a targeted player has finished and, on the server only, marks that player as
 * finished.
 */
using UnityEngine;

namespace ModSystem.Logic
{
    [System.Serializable]
    [ModWikiPageURL("https://workshop.modwiki.example/wiki/Set_Placement_Action")]
    [ModActionMeta("Set Placement", IconType.Crown, IconColor.LightningYellow, "Set the placement of a player automatically based on who has already finished.", ActionCategory.MinigameLogic, PummelModTypeFlags.Minigame, AdditionalActionUsageFlags.None)]
    public class SetPlacementAction : TargetAction
	{
        // Methods
        public SetPlacementAction() : base(ModActionType.SetPlacement) { }
        protected override void ExecuteOnTarget(Component component)
        {
            // Anything but a SimpleModPlayer, including null, only logs a warning.
            if(component == null || component is not SimpleModPlayer)
            {
                Debug.LogWarning("Set placement action has invalid target");
                return;
            }

            SimpleModPlayer player = component as SimpleModPlayer;

            //Show message that player has finished
            string playerName = "<color=#" + ColorUtility.ToHtmlStringRGBA(player.GamePlayer.Color.uiColor) + "> " + player.GamePlayer.Name + "</color>";
            // The player's name is wrapped in a rich text colour tag built from their UI colour as
            // RGBA hex, then placed with the localized finished text inside a fixed outer colour.
            string finishMessage = "<color=#4FF051FF>" + playerName + " " + I2.Loc.LocalizationManager.GetTranslation("GamePlay_Finished") + "</color>";
            GameManager.UIController.ShowLargeText(finishMessage, LargeTextType.Neutral, 4f, true, false);

            // The message is shown wherever this runs, but SetFinished is called only on the
            // server.
            if (!WELLAVIO.Net.NetSystem.IsServer) 
                return;

            player.SetFinished();
        }

        public override void DrawInspector()
        {
            base.DrawInspector();
        }

        /// <summary>
        /// Only the third of the base TargetAction's three flags is set, as in the other
        /// player-targeted actions here.
        /// </summary>
        protected override bool[] GetHideFlags()
        {
            return new bool[]
            {
                false,
                false,
                true
            };
        }
    }
}
