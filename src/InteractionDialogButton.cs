/*
 * Drives one choice button in an interaction dialog. Setup binds it to a player and a settings
 * struct, then picks the input action, icon, colours, animator controller, cost label and
 * localized text. Once settings are stored, Update periodically rechecks whether the player is a
 * local human who can pay the cost, and locks or enables the button. Submitting forwards the
 * button's choice index to the parent dialog found in Start, so Start must run before a submit.
 * Setup must also run before Update does any cost checks, since hasSettings gates them.
 */
using ModSystem.Logic;
using Rewired;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class InteractionDialogButton : BasicButtonBase
{
    /// <summary>
    /// Tint per cost type, applied to both the icon and its cost text in Setup.
    /// </summary>
    private Color32 m_goldColor = new Color32(211, 229, 255, 255);
    private Color32 m_bloodColor = new Color32(201, 15, 15, 255);
    private Color32 m_itemColor = new Color32(0, 100, 228, 255);
    private Color32 m_trophyColor = new Color32(255, 160, 61, 255);

    [Header("Interaction Dialog Button Vars")]
    public int choiceID = 0;

    public Text[] choiceTexts;
    public Text[] costTexts;
    public GameObject[] costTransforms;
    public Image[] buttonIcons;
    public Animator[] buttonAnimators;

    [SerializeField, Header("Coloured animator controllers")]
    private RuntimeAnimatorController m_greenAnimController;
    [SerializeField] private RuntimeAnimatorController m_keyAnimController;
    [SerializeField] private RuntimeAnimatorController m_bloodAnimController;
    [SerializeField] private RuntimeAnimatorController m_itemAnimController;
    [SerializeField] private RuntimeAnimatorController m_trophyAnimController;

    [SerializeField, Header("Builtin image references")]
    private Sprite m_keyIcon;
    [SerializeField] private Sprite m_bloodIcon;
    [SerializeField] private Sprite m_trophyIcon;

    /// <summary>
    /// Indexed directly by the Items enum value, so its order must match the enum.
    /// </summary>
    [SerializeField] private Sprite[] m_itemIcons;

    private InteractionDialogUI interactionDialog;

    /// <summary>
    /// Limits how often Update re-evaluates affordability, instead of doing it every frame.
    /// </summary>
    private readonly ActionTimer testTimer = new ActionTimer(1f);
    /// <summary>
    /// Set only by the settings overload of Setup; until then Update skips the cost check.
    /// </summary>
    private bool hasSettings = false;
    private InteractionButtonUISettings settings;
    private GamePlayer interactionplayer;

    protected override void Start()
    {
        // The parent dialog receives the choice in OnSubmit, so it is looked up before base setup
        // runs.
        interactionDialog = GetComponentInParent<InteractionDialogUI>();
        base.Start();
    }

    /// <summary>
    /// Ignored while the game is paused; otherwise reports choiceID to the parent dialog before the
    /// base submit handling.
    /// </summary>
    public override void OnSubmit()
    {
        if (!GameManager.IsGamePaused)
        {
            interactionDialog.OnInteractionChoice(choiceID);
            base.OnSubmit();
        }
    }

    /// <summary>
    /// Returns whether the player holds enough of the cost currency. Health needs strictly more
    /// than the cost, so health 3 against cost 3 is unaffordable and paying never brings health to
    /// zero. Keys are read from Gold and trophies from GoalScore, both compared with &gt;=. Cost
    /// types not listed here count as affordable.
    /// </summary>
    private bool CanPlayerAffordButtonCost(GamePlayer gamePlayer, InteractionButtonUISettings settings)
    {
        BoardPlayer boardPlayer = gamePlayer.BoardObject;

        switch (settings.CostType)
        {
            case InteractionCostType.None:
                return true;
            case InteractionCostType.Health:
                return boardPlayer.ServerHealth > settings.CostAmount;
            case InteractionCostType.Key:
                return boardPlayer.Gold >= settings.CostAmount;
            case InteractionCostType.Item:
                // Inventory slots line up with enabledItems, so the item's index in that list is
                // its inventory slot. An item type that is not enabled is unaffordable.
                for (int i = 0; i < GameManager.ItemList.enabledItems.Length; i++)
                {
                    if (GameManager.ItemList.enabledItems[i].enumReference == settings.ItemCostType)
                    {
                        return gamePlayer.BoardObject.inventory[i] >= settings.CostAmount;
                    }
                }

                return false;
            case InteractionCostType.Trophy:
                return boardPlayer.GoalScore >= settings.CostAmount;
        }

        return true;
    }

    /// <summary>
    /// Builds a new sprite over the whole texture, with a centred pivot and 100 pixels per unit;
    /// each call allocates another sprite.
    /// </summary>
    private Sprite TextureToSprite(Texture2D texture)
    {
        Sprite newSprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f),
            100);

        return newSprite;
    }

    private Sprite GetItemSprite(Items item)
    {
        return m_itemIcons[(int)item];
    }

    /// <summary>
    /// Maps a choice index to a Rewired action name and ID, and applies the same pair to both the
    /// keyboard and joystick glyph. An index of -1 and any index above 3 both map to Cancel.
    /// </summary>
    private void SetControllerButton(int choiceIndex)
    {
        switch (choiceIndex)
        {
            case -1:
                actionName = "Cancel";
                actionID = 27;
                break;
            case 0:
                actionName = "Accept";
                actionID = 23;
                break;
            case 1:
                actionName = "Action1";
                actionID = 34;
                break;
            case 2:
                actionName = "Action2";
                actionID = 33;
                break;
            case 3:
                actionName = "UITabRight";
                actionID = 9;
                break;
            default:
                actionName = "Cancel";
                actionID = 27;
                break;
        }

        uIGlyph.inputDetails.joystickAction = actionName;
        uIGlyph.inputDetails.keyboardAction = actionName;
        uIGlyph.inputDetails.joystickActionID = actionID;
        uIGlyph.inputDetails.keyboardActionID = actionID;
        uIGlyph.ForceUpdateGlyph();
    }

    public void Setup(GamePlayer player, InteractionButtonUISettings uiSettings, int choiceIndex)
    {
        SetControllerButton(choiceIndex);
        choiceID = choiceIndex;
        settings = uiSettings;
        interactionplayer = player;
        hasSettings = true;
        SetPlayer(player.RewiredPlayer, player.RewiredPlayer == null);
        SetState(BasicButtonState.Enabled);

        // A custom icon overrides the cost-type styling: the texture is shown untinted with the
        // green animator, and all cost labels are hidden.
        if (uiSettings.CustomButtonIcon != null)
        {
            Debug.Log("<color=lime>Button has a custom icon.</color>");

            for (var c = 0; c < buttonIcons.Length; c++)
            {
                buttonIcons[c].enabled = true;
                buttonIcons[c].sprite = TextureToSprite(uiSettings.CustomButtonIcon);
                buttonIcons[c].color = Color.white;
                buttonAnimators[0].runtimeAnimatorController = m_greenAnimController;
            }

            for (var c = 0; c < costTexts.Length; c++)
            {
                if (costTexts[c] != null)
                {
                    costTexts[c].enabled = false;
                }
            }
        }
        else
        {
            // Without a custom icon, the cost type picks the sprite, tint and animator controller;
            // None hides the icon entirely.
            for (var i = 0; i < buttonIcons.Length; i++)
            {
                buttonIcons[i].enabled = true;

                Debug.Log($"<color=red>Button with choice id {choiceIndex} has cost type of {uiSettings.CostType}</color>");

                switch (uiSettings.CostType)
                {
                    case InteractionCostType.None:
                        buttonIcons[i].enabled = false;
                        buttonAnimators[0].runtimeAnimatorController = m_greenAnimController;
                        break;
                    case InteractionCostType.Key:
                        buttonIcons[i].sprite = m_keyIcon;
                        buttonIcons[i].color = m_goldColor;
                        costTexts[i].color = m_goldColor;
                        buttonAnimators[0].runtimeAnimatorController = m_keyAnimController;
                        break;
                    case InteractionCostType.Health:
                        buttonIcons[i].sprite = m_bloodIcon;
                        buttonIcons[i].color = m_bloodColor;
                        costTexts[i].color = m_bloodColor;
                        buttonAnimators[0].runtimeAnimatorController = m_bloodAnimController;
                        break;
                    case InteractionCostType.Item:
                        buttonIcons[i].sprite = GetItemSprite(uiSettings.ItemCostType);
                        buttonIcons[i].color = Color.white;
                        costTexts[i].color = m_itemColor;
                        buttonAnimators[0].runtimeAnimatorController = m_itemAnimController;
                        break;
                    case InteractionCostType.Trophy:
                        buttonIcons[i].sprite = m_trophyIcon;
                        buttonIcons[i].color = m_trophyColor;
                        costTexts[i].color = m_trophyColor;
                        buttonAnimators[0].runtimeAnimatorController = m_trophyAnimController;
                        break;
                }
            }

            // Cost labels read as x followed by the amount, for example x3. They end up visible
            // only when a cost type other than None has a nonzero amount.
            for (var c = 0; c < costTexts.Length; c++)
            {
                if (costTexts[c] != null)
                {
                    costTexts[c].text = $"x{uiSettings.CostAmount}";
                    costTexts[c].enabled = true;
                }

                if (costTexts[c] != null)
                {
                    costTexts[c].enabled = uiSettings.CostType != InteractionCostType.None &&
                                           uiSettings.CostAmount != 0;
                }
            }
        }

        for (int i = 0; i < choiceTexts.Length; i++)
        {
            if (choiceTexts[i] != null)
            {
                // Choice is tried as a localization key; when no translation exists, the raw
                // string is shown.
                if (I2.Loc.LocalizationManager.TryGetTranslation(uiSettings.Choice, out string result))
                {
                    choiceTexts[i].text = result;
                }
                else
                {
                    choiceTexts[i].text = uiSettings.Choice;
                }

                // With no icon shown, the text stretches to 5 units from the right edge; otherwise
                // it stops 58 units short, leaving room for the icon.
                if ((uiSettings.CostType == InteractionCostType.None || uiSettings.CostType == InteractionCostType.None) &&
                    uiSettings.CustomButtonIcon == null)
                {
                    choiceTexts[i].rectTransform.offsetMax = 
                        new Vector2(-5, choiceTexts[i].rectTransform.offsetMax.y);
                    
                }
                else
                {
                    choiceTexts[i].rectTransform.offsetMax = 
                        new Vector2(-58, choiceTexts[i].rectTransform.offsetMax.y);
                }
            }
        }
        
        // This final state replaces the Enabled set earlier: only a local, non-AI player who can
        // afford the cost gets an enabled button.
        var isInteractable = (player.IsLocalPlayer && !player.IsAI) && CanPlayerAffordButtonCost(player, uiSettings);
        SetState(isInteractable ? BasicButtonState.Enabled : BasicButtonState.Locked);
    }

    /// <summary>
    /// Binds the player and sets the state without any settings, so this path neither sets
    /// hasSettings nor runs a cost check.
    /// </summary>
    public void Setup(GamePlayer player)
    {
        SetPlayer(player.RewiredPlayer, player.RewiredPlayer == null);
        SetState(player.IsLocalPlayer && !player.IsAI ? BasicButtonState.Enabled : BasicButtonState.Locked);
    }

    public override void Update()
    {
        if (hasSettings)
        {
            // Re-evaluates affordability each time testTimer elapses, so the button locks or
            // unlocks as the player's resources change while the dialog is open.
            if (testTimer.Elapsed(true))
            {
                var isInteractable = (interactionplayer.IsLocalPlayer && !interactionplayer.IsAI) &&
                                     CanPlayerAffordButtonCost(interactionplayer, settings);
                SetState(isInteractable ? BasicButtonState.Enabled : BasicButtonState.Locked);
            }
        }

        base.Update();
    }
}
