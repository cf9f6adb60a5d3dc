/*
 * Shows a large on-screen message either once to everyone through OnTargetActionExecute, to the
 * owning human player of each targeted player through ExecuteOnTarget, or both, depending on the
 * flags in m_messageTarget.
 */
using UnityEngine;

namespace ModSystem.Logic
{
    [System.Serializable]
    [ModWikiPageURL("https://workshop.modwiki.example/wiki/Show_Message_Action")]
    [ModActionMeta("Show Message", IconType.Chat, IconColor.White, "Show an on-screen UI message to players.", ActionCategory.Visuals, PummelModTypeFlags.All, AdditionalActionUsageFlags.None)]
    public class ShowMessageAction : TargetAction
    {
        // Variables
        public string Message { get => m_message; set => m_message = value; }

        [SerializeField]
        private ShowMessageTarget m_messageTarget = ShowMessageTarget.Everyone;
        [SerializeField]
        private string m_message = "Hello!";
        [SerializeField]
        private float m_duration = 1f;

        // Methods
        public ShowMessageAction() : base(ModActionType.ShowMessage) { }

        /// <summary>
        /// Three fixed phrases, matched ignoring case, map to their own localisation terms; any
        /// other text is tried as a term name and returned unchanged if no translation exists. For
        /// example "TRY AGAIN!" becomes the TryAgain translation.
        /// </summary>
        string Translate(string text)
        {
            string lowerText = text.ToLower();
            if (lowerText.Equals("you were caught!"))
            {
                text = I2.Loc.LocalizationManager.GetTranslation("PrisonMapCaught", true, 0, true, false, null, null, true);
            }
            else if (lowerText.Equals("you escaped!"))
            {
                text = I2.Loc.LocalizationManager.GetTranslation("PrisonMapEscaped", true, 0, true, false, null, null, true);
            }
            else if (lowerText.Equals("try again!"))
            {
                text = I2.Loc.LocalizationManager.GetTranslation("TryAgain", true, 0, true, false, null, null, true);
            }
            else
            {
                string translation;
                if (I2.Loc.LocalizationManager.TryGetTranslation(text, out translation, true, 0, true, false, null, null, true))
                {
                    text = translation;
                }
            }

            return text;
        }

        protected override void OnTargetActionExecute()
        {
            if (m_messageTarget.HasFlag(ShowMessageTarget.Everyone) && GameManager.UIController != null)
            {
                // The translation is stored back into m_message, so later reads of the field,
                // including the per-target display, see the translated text.
                m_message = Translate(m_message);
                GameManager.UIController.ShowLargeText(m_message, LargeTextType.PlayerStart, m_duration, true, true);
            }
        }

        protected override void ExecuteOnTarget(Component component)
        {
            if (component == null || !m_messageTarget.HasFlag(ShowMessageTarget.Target))
            {
                return;
            }

            if (component is SimpleModPlayer)
            {
                var simpleModPlayer = (SimpleModPlayer)component;
                // Shown only when this instance owns the player and the player is not AI, so other
                // clients and AI players display nothing.
                if (simpleModPlayer.IsOwner && !simpleModPlayer.GamePlayer.IsAI && GameManager.UIController != null)
                {
                    GameManager.UIController.ShowLargeText(m_message, LargeTextType.PlayerStart, m_duration, true, true);
                }
            }
            else
            {
                Debug.LogWarning($"Can't show message on target {component.name}");
            }
        }

        public override void DrawInspector()
        {
            // The target picker from the base inspector appears only when the Target flag is set.
            m_messageTarget = (ShowMessageTarget)ModEditorGui.InputFlags("Message Target", typeof(ShowMessageTarget), (int)m_messageTarget, true);

            if (m_messageTarget.HasFlag(ShowMessageTarget.Target))
                base.DrawInspector();

            ModEditorGui.InputText("Message", ref m_message, "", ImGuiInputTextFlags.None);
            ModEditorGui.InputFloat("Duration (s)", ref m_duration);

            // Duration is clamped to 0.5 to 1200 seconds after editing, so 0 becomes 0.5.
            m_duration = Mathf.Clamp(m_duration, 0.5f, 1200f);
        }

        /// <summary>
        /// As in the other player-targeted actions here, only the third flag is set.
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
