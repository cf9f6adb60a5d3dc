/*
 * Shows a titled dialog with up to four choice buttons to each board player the base class
 * resolves, and finishes once that dialog's interaction reports it is done. At run time the
 * serialized title, body, speaker image and choices become UI data on an interaction component
 * added to the player's current node, and MarkAsFinished sets IsFinished from the interaction's
 * finish event. In the editor, DrawInspector edits those fields after drawing a rough preview
 * built from filled rectangles, disabled buttons and atlas-cropped icons. The run-time dialog, the
 * inspector and the preview all use the close-button rule in ShouldShowCloseButton.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ModSystem.Logic;

[Serializable]
[ModWikiPageURL("https://workshop.example/wiki/Display_Popup_Action")]
[ModActionMeta("Display Popup", IconType.BoardPopup, IconColor.ShadowQualityGrey, "Display a popup to the player.", ActionCategory.BoardLogic, PummelModTypeFlags.Map, AdditionalActionUsageFlags.BoardSpaceOnly)]
public class BoardPopupAction : BoardPlayerTargetAction
{
	[SerializeField]
	private string m_titleText = "";

	[SerializeField]
	private string m_bodyText = "";

	[SerializeField]
	private ModAssetReference<Texture2D> m_speakerImageReference = new ModAssetReference<Texture2D>();

	[SerializeField]
	private bool m_showCloseButton;

	[SerializeField]
	private string m_closeButtonText = "Close";

	/// <summary>
	/// Number of choices in use, 0 to 4 from the inspector slider; m_choices may hold more entries,
	/// and those past this count are kept but ignored.
	/// </summary>
	[SerializeField]
	private int m_choiceCount;

	[SerializeField]
	private List<InteractionPopupChoice> m_choices = new List<InteractionPopupChoice>();

	[SerializeField]
	private bool m_isTimed;

	[SerializeField]
	private float m_timedDuration = 10f;

	/// <summary>
	/// Interaction created by the latest PerformEventActionOnPlayer call; MarkAsFinished clears it
	/// again.
	/// </summary>
	private BoardPopupActionInteraction m_runtimeInteraction;

	/// <summary>
	/// Preview-only tints for each cost type's button text, border, icon and cost text, and for the
	/// close and costless buttons.
	/// </summary>
	private Color32 m_goldColor = new Color32(211, 229, byte.MaxValue, byte.MaxValue);

	private Color32 m_bloodColor = new Color32(201, 15, 15, byte.MaxValue);

	private Color32 m_itemColor = new Color32(0, 100, 228, byte.MaxValue);

	private Color32 m_trophyColor = new Color32(byte.MaxValue, 160, 61, byte.MaxValue);

	private Color32 m_closeButtonColor = new Color32(241, 129, 38, byte.MaxValue);

	private Color32 m_greenButtonColor = new Color32(48, 139, 51, byte.MaxValue);

	/// <summary>
	/// A cost item's position in this list is its cell in the 4 by 4 item atlas used by the
	/// preview, read with IndexOf, which returns the first match, so Challenge maps to cell 1.
	/// </summary>
	private readonly List<Items> m_itemEnumToAtlasIndexMap = new List<Items>
	{
		Items.NukeBarrel, Items.Challenge, Items.Challenge, Items.Challenge, Items.TacticalCactus, Items.Present, Items.SummoningStaff, Items.GigaLaser, Items.Magnet, Items.BeeHive,
		Items.WreckingBall, Items.RocketSkewer, Items.Shotgun, Items.Eggplant, Items.HealthKit, Items.BoxingGlove
	};

	public Texture2D SpeakerImage
	{
		get
		{
			return m_speakerImageReference.Asset;
		}
		set
		{
			m_speakerImageReference.Asset = value;
		}
	}

	public BoardPopupAction()
		: base(ModActionType.BoardPopup)
	{
	}

	/// <summary>
	/// Shows the close button when the flag is set, or when no active choice is free, so a player
	/// who cannot pay any cost still has a way out. Example: two choices that both cost keys with
	/// the flag off give true; making one of them free gives false. Zero choices also give true.
	/// </summary>
	private bool ShouldShowCloseButton()
	{
		if (m_showCloseButton)
		{
			return true;
		}
		if (HasACostlessChoice())
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Checks only the first m_choiceCount entries; an empty range gives false.
	/// </summary>
	private bool HasACostlessChoice()
	{
		for (int i = 0; i < m_choiceCount; i++)
		{
			if (!m_choices[i].HasACost)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The interaction is added to the session and begun before the finish handler is attached and
	/// the UI is built. Each active choice becomes one button setting in list order, and the close
	/// button has no cost. Entries up to m_choiceCount must exist in m_choices, and the inspector
	/// ensures this by growing the list.
	/// </summary>
	protected override void PerformEventActionOnPlayer(BoardPlayer player)
	{
		Debug.Log("<color=lime>Running Board Popup action!</color>");
		// The interaction lives as a component on the node the player stands on.
		m_runtimeInteraction = player.CurrentNode.gameObject.AddComponent<BoardPopupActionInteraction>();
		m_runtimeInteraction.SetChoiceData(m_choiceCount, m_choices, ShouldShowCloseButton());
		m_runtimeInteraction.SetDialog();
		List<InteractionButtonUISettings> list = new List<InteractionButtonUISettings>();
		for (int i = 0; i < m_choiceCount; i++)
		{
			InteractionPopupChoice interactionPopupChoice = m_choices[i];
			list.Add(new InteractionButtonUISettings(interactionPopupChoice.ChoiceLabel, interactionPopupChoice.CostAmount, interactionPopupChoice.CostType, interactionPopupChoice.ItemCostType, interactionPopupChoice.ChoiceIcon));
		}
		InteractionUIData data = new InteractionUIData
		{
			title = m_titleText,
			description = m_bodyText,
			buttonData = new InteractionDialogueButtonData
			{
				IsUsingCloseButton = ShouldShowCloseButton(),
				CloseButtonSettings = new InteractionButtonUISettings(m_closeButtonText, 0, InteractionCostType.None, Items.BoxingGlove, null),
				ButtonSettings = list.ToArray()
			},
			iconTex = SpeakerImage
		};
		player.AddInteractionToSession(m_runtimeInteraction);
		player.BeginInteraction(m_runtimeInteraction);
		m_runtimeInteraction.OnFinishedInteraction += MarkAsFinished;
		m_runtimeInteraction.SetupUI(player.GamePlayer, data);
	}

	/// <summary>
	/// Unsubscribes first so the same interaction cannot mark this action again, then flags the
	/// action as done.
	/// </summary>
	private void MarkAsFinished()
	{
		m_runtimeInteraction.OnFinishedInteraction -= MarkAsFinished;
		IsFinished = true;
		m_runtimeInteraction = null;
	}

	public override void DrawInspector()
	{
		base.DrawInspector();
		DrawPopupPreview();
		ImGui.TextWrapped("Fill in the details below and preview the final popup in the section above.\nNote: The preview above is just a guide, test using play mode to see how it will actually look.");
		ModEditorGui.InputText("Title/Speaker Name", ref m_titleText, "Enter the title of the popup, the name of the speaker.");
		ModEditorGui.InputTextMultiline("Body Text", ref m_bodyText, "", new Vector2(0f, ImGui.GetFontSize() * 3f + 8f), true);
		object obj = m_speakerImageReference.Asset;
		ModEditorGui.InputObject("Speaker Icon", "SpeakerImage", typeof(BoardPopupAction), obj, this, AssetLocation.Internal | AssetLocation.External);
		m_speakerImageReference.Asset = ((obj == null) ? null : ((Texture2D)obj));
		ImGui.Separator();
		// The list only grows here; lowering the slider leaves later choices intact, so raising it
		// again restores them.
		m_choiceCount = ModEditorGui.InputSliderInt("Choice Buttons", m_choiceCount, 0, 4);
		if (m_choices.Count < m_choiceCount)
		{
			int missingChoiceCount = m_choiceCount - m_choices.Count;
			for (int i = 0; i < missingChoiceCount; i++)
			{
				m_choices.Add(new InteractionPopupChoice());
			}
		}
		for (int j = 0; j < m_choiceCount; j++)
		{
			DrawButtonDataUI(m_choices[j], j);
			ImGui.Spacing();
		}
		ImGui.Separator();
		// With a free choice the close-button checkbox can be edited; otherwise a locked, checked
		// box is shown, because ShouldShowCloseButton forces the button on.
		if (HasACostlessChoice())
		{
			ModEditorGui.HelpMarker("This button is an orange button that closes the popup. Use this when you want to allow players to not make a choice and to just exit from the interaction. Or you should use this as the 'Do Nothing' option.");
			ModEditorGui.InputBool("Show Close Button", ref m_showCloseButton, false);
			if (ShouldShowCloseButton())
			{
				ImGui.Indent();
				ModEditorGui.InputText("Close Button Text", ref m_closeButtonText, "e.g. \"Decline\", \"Close\", \"OK\"");
				ImGui.Unindent();
			}
		}
		else
		{
			ModEditorGui.HelpMarker("The close button has been enabled as there must be at least one choice that the player can select.\nAs all other choices have a cost, if the player can't afford the other choices they will be stuck!\nMake at least once choice with no cost to unlock this checkbox.");
			ModEditorGui.InputBool("Show Close Button", true, true);
			if (ShouldShowCloseButton())
			{
				ImGui.Indent();
				ModEditorGui.InputText("Close Button Text", ref m_closeButtonText, "e.g. \"Decline\", \"Close\", \"OK\"");
				ImGui.Unindent();
			}
		}
		ImGui.Separator();
	}

	/// <summary>
	/// Edits one choice in place. The index is zero-based but shown one-based in labels, and the
	/// ##index suffix keeps widget IDs unique across choices that share a visible label.
	/// </summary>
	private void DrawButtonDataUI(InteractionPopupChoice choice, int index)
	{
		string choiceLabel = choice.ChoiceLabel;
		ModEditorGui.HelpMarker("The text to display on the button. Try to be concise as there isn't much space, especially when using many choices!");
		ModEditorGui.InputText($"Choice {index + 1} Label", ref choiceLabel, "");
		choice.ChoiceLabel = choiceLabel;
		ModEditorGui.HelpMarker("Setting a cost will force the user spend a resource to select this popup choice.\nIf they don't have the required amount of the chosen resource then the choice will be disabled.\n\nThe button will change color and show an icon to reflect what reosurce must be spent, and how much.");
		choice.CostType = (InteractionCostType)ModEditorGui.InputEnum($"Cost of Choice {index + 1}", typeof(InteractionCostType), (int)choice.CostType);
		if (choice.HasACost)
		{
			ImGui.Indent();
			if (choice.CostType == InteractionCostType.Item)
			{
				choice.ItemCostType = (Items)ModEditorGui.InputEnum($"Item Cost##{index}", typeof(Items), (int)choice.ItemCostType);
			}
			if (choice.CostType == InteractionCostType.Health)
			{
				ModEditorGui.HelpMarker("Players cannot spend all of their Health through a choice button;\nThey need at least 1 HP remaining.");
				// The slider limits health costs to 1 through 29.
				choice.CostAmount = ModEditorGui.InputSliderInt($"Health Cost##{index}", choice.CostAmount, 1, 29);
			}
			else
			{
				// Other costs are clamped to 1 through 1000 after entry, so a typed 0 becomes 1
				// and 5000 becomes 1000.
				choice.CostAmount = Mathf.Clamp(ModEditorGui.InputInt($"Cost ({choice.CostType})##{index}", choice.CostAmount, 0, 0), 1, 1000);
			}
			ImGui.Unindent();
		}
		choice.DrawIconInput(index);
		ModLogicTrigger outputTrigger = choice.OnSelectTrigger;
		ModEditorGui.InputModLogicTrigger("On Select", ref outputTrigger, "This Board Space", "This Player", hideSourceFlag: false, default(ModActionTargets), AdditionalActionUsageFlags.BoardSpaceOnly, clearHistory: false, "On Select", $"\uF2D0Display Popup Choice {index + 1}");
	}

	/// <summary>
	/// Layout example with fontSize 13: the box is 160 high (128 speaker + 6 + 26 title). Below the
	/// 26-high title bar the 128 speaker square sits on the left. To its right the body is 160 − 6
	/// − 26 − 6 − 26 = 96 high, followed by a 6 gap and a 26-high button row that ends exactly at
	/// 160.
	/// </summary>
	private void DrawPopupPreview()
	{
		Color backgroundColor = new Color32(40, 40, 40, byte.MaxValue);
		Color sectionColor = new Color32(20, 20, 20, byte.MaxValue);
		Vector2 cursorScreenPos = ImGui.GetCursorScreenPos();
		float speakerSize = 128f;
		float spacing = 6f;
		float buttonGap = 4f;
		float fontSize = ImGui.GetFontSize();
		float titleHeight = fontSize * 2f;
		float previewWidth = ImGui.GetWindowContentRegionWidth() - ImGui.GetCursorPos().x;
		float previewHeight = speakerSize + spacing + titleHeight;
		float buttonRowHeight = fontSize * 2f;
		Vector2 previewSize = new Vector2(previewWidth, previewHeight);
		ImGui.DrawRectFilled(cursorScreenPos, cursorScreenPos + previewSize, backgroundColor, 0f, ImDrawCornerFlags.All);
		// Dummy reserves the whole preview plus one gap so later widgets start below it. The
		// cursor saved next is restored at the end, so the absolute placement of text and image
		// does not shift them.
		ImGui.Dummy(previewSize + Vector2.up * spacing);
		Vector2 cursorPos = ImGui.GetCursorPos();
		ImGui.DrawRectFilled(cursorScreenPos, cursorScreenPos + new Vector2(previewWidth, titleHeight), sectionColor, 0f, ImDrawCornerFlags.All);
		Vector2 bodyTopLeft = cursorScreenPos + new Vector2(speakerSize + spacing, titleHeight + spacing);
		float bodyWidth = previewWidth - spacing - speakerSize;
		float bodyHeight = previewHeight - spacing - titleHeight - spacing - buttonRowHeight;
		ImGui.DrawRectFilled(bodyTopLeft, bodyTopLeft + new Vector2(bodyWidth, bodyHeight), sectionColor, 0f, ImDrawCornerFlags.All);
		Vector2 buttonRowTopLeft = bodyTopLeft + new Vector2(0f, bodyHeight + spacing);
		ImGui.DrawRectFilled(buttonRowTopLeft, buttonRowTopLeft + new Vector2(bodyWidth, buttonRowHeight), sectionColor, 0f, ImDrawCornerFlags.All);
		Vector2 speakerTopLeft = cursorScreenPos + new Vector2(0f, titleHeight + spacing);
		ImGui.DrawRectFilled(speakerTopLeft, speakerTopLeft + Vector2.one * speakerSize, sectionColor, 0f, ImDrawCornerFlags.All);
		int buttonCount = m_choiceCount + (ShouldShowCloseButton() ? 1 : 0);
		// Splits the button row evenly with 4px gaps. With 0 choices and no close button buttonCount is
		// 0, the width is NaN, and the loop draws nothing.
		float buttonWidth = (bodyWidth - buttonGap - buttonCount * buttonGap) / buttonCount;
		// Example: a bodyWidth of 300 with three buttons gives (300 − 4 − 12) / 3 ≈ 94.7 per
		// button, and 4 + 3 × (94.7 + 4) fills the 300 row; each button is the row height minus 8
		// tall.
		float buttonHeight = buttonRowHeight - 2f * buttonGap;
		Vector2 buttonTopLeft = buttonRowTopLeft + Vector2.one * buttonGap;
		for (int i = 0; i < buttonCount; i++)
		{
			DrawPopupPreviewButton(i, buttonTopLeft, new Vector2(buttonWidth, buttonHeight));
			buttonTopLeft += Vector2.right * (buttonWidth + buttonGap);
		}
		ImGui.SetCursorScreenPos(cursorScreenPos + Vector2.one * fontSize / 2f);
		ImGui.Text(m_titleText);
		ImGui.SetCursorScreenPos(bodyTopLeft + Vector2.one * fontSize / 2f);
		ImGui.Text(m_bodyText);
		ImGui.SetCursorScreenPos(speakerTopLeft);
		// The null-conditional calls draw nothing when the speaker asset is unset or no workshop
		// asset is found for it.
		WorkshopController.Instance.GetAssetWithObject(m_speakerImageReference?.Asset)?.DrawPreview(Vector2.one * speakerSize);
		ImGui.ImGuiSetCursorPos(cursorPos);
		ImGui.Separator();
	}

	/// <summary>
	/// When the close button is shown it takes drawn slot 0, so choices shift right by one; slots
	/// that map outside m_choices or to a null entry are skipped.
	/// </summary>
	private void DrawPopupPreviewButton(int drawnButtonindex, Vector2 buttonTopLeft, Vector2 buttonSize)
	{
		int choiceIndex = drawnButtonindex;
		if (ShouldShowCloseButton())
		{
			choiceIndex = drawnButtonindex - 1;
			if (drawnButtonindex == 0)
			{
				DrawPreviewButton(buttonTopLeft, buttonSize, m_closeButtonText, m_closeButtonColor);
				return;
			}
		}
		if (choiceIndex < 0 || m_choices.Count <= choiceIndex || m_choices[choiceIndex] == null)
		{
			return;
		}
		Color buttonColor = m_greenButtonColor;
		Color iconColor = Color.white;
		string choiceLabel = m_choices[choiceIndex].ChoiceLabel;
		Texture2D icon = m_choices[choiceIndex].ChoiceIcon;
		if (m_choices[choiceIndex].CostType == InteractionCostType.None)
		{
			DrawPreviewButton(buttonTopLeft, buttonSize, choiceLabel, buttonColor);
			DrawPreviewButtonIcon(buttonTopLeft, buttonSize, buttonColor, iconColor, icon);
			return;
		}
		// Item costs use a cell of the item atlas, except SwapItem, which has its own icon;
		// useItemAtlas selects grid size 4 and the atlas index below.
		bool useItemAtlas = false;
		Items itemCostType = Items.BoxingGlove;
		switch (m_choices[choiceIndex].CostType)
		{
		case InteractionCostType.Key:
			buttonColor = m_goldColor;
			iconColor = m_goldColor;
			icon = EditorSystem.Instance.BoardPopupKeyIcon;
			break;
		case InteractionCostType.Health:
			buttonColor = m_bloodColor;
			iconColor = m_bloodColor;
			icon = EditorSystem.Instance.BoardPopupBloodIcon;
			break;
		case InteractionCostType.Item:
			buttonColor = m_itemColor;
			iconColor = Color.white;
			icon = EditorSystem.Instance.BoardPopupItemIcon;
			itemCostType = m_choices[choiceIndex].ItemCostType;
			if (m_choices[choiceIndex].ItemCostType != Items.SwapItem)
			{
				useItemAtlas = true;
			}
			else
			{
				icon = EditorSystem.Instance.BoardPopupSwapItemIcon;
			}
			break;
		case InteractionCostType.Trophy:
			buttonColor = m_trophyColor;
			iconColor = m_trophyColor;
			icon = EditorSystem.Instance.BoardPopupTrophyIcon;
			break;
		}
		// A count such as x3 appears only when there is a cost and no custom icon; a custom icon
		// replaces the cost icon and is drawn untinted.
		string costText = "";
		if (m_choices[choiceIndex].HasACost && m_choices[choiceIndex].ChoiceIcon == null)
		{
			costText = $"x{m_choices[choiceIndex].CostAmount}";
		}
		if (m_choices[choiceIndex].ChoiceIcon != null)
		{
			icon = m_choices[choiceIndex].ChoiceIcon;
			iconColor = Color.white;
		}
		DrawPreviewButton(buttonTopLeft, buttonSize, choiceLabel, buttonColor);
		DrawPreviewButtonIcon(buttonTopLeft, buttonSize, buttonColor, iconColor, icon, costText, useItemAtlas ? 4 : 1, useItemAtlas ? m_itemEnumToAtlasIndexMap.IndexOf(itemCostType) : 0);
	}

	/// <summary>
	/// Places a 20-square icon in the button's top-right corner with a 4 margin, and the cost text
	/// 20 lower; with a null icon neither is drawn.
	/// </summary>
	private void DrawPreviewButtonIcon(Vector2 topLeft, Vector2 size, Color costTextColor, Color iconColor, Texture2D icon, string costText = "", int gridSize = 1, int atlasIndex = 0)
	{
		if (icon != null)
		{
			float iconSize = 20f;
			float margin = 4f;
			ImGui.SetCursorScreenPos(topLeft + new Vector2(size.x - iconSize - margin, margin));
			DrawPreviewImage(icon, Vector2.one * iconSize, iconColor, gridSize, atlasIndex);
			if (costText != "")
			{
				float costTextOffset = 20f;
				ImGui.SetCursorScreenPos(topLeft + new Vector2(size.x - iconSize - margin * 2f, margin + costTextOffset));
				ImGui.PushStyleColor(ImGuiCol.Text, costTextColor);
				ImGui.Text(costText);
				ImGui.PopStyleColor();
			}
		}
	}

	/// <summary>
	/// Draws a disabled button so clicks in the preview do nothing. The three colors, the style var
	/// and the item flag pushed here are all popped again, so ImGui's stacks stay balanced.
	/// </summary>
	private void DrawPreviewButton(Vector2 topLeft, Vector2 size, string text, Color color)
	{
		Color backgroundColor = new Color32(10, 10, 10, byte.MaxValue);
		ImGui.SetCursorScreenPos(topLeft);
		ImGui.PushStyleColor(ImGuiCol.Text, color);
		ImGui.PushStyleColor(ImGuiCol.Border, color);
		ImGui.PushStyleColor(ImGuiCol.Button, backgroundColor);
		ImGui.PushStyleVar(ImGuiStyleVar.FrameRounding, 0f);
		ImGui.PushItemFlag(ImGuiItemFlags.Disabled, enabled: true);
		ImGui.Button(text, size);
		ImGui.PopItemFlag();
		ImGui.PopStyleVar();
		ImGui.PopStyleColor(3);
	}

	/// <summary>
	/// Fits the image in previewSize by aspect ratio: texelSize is 1/width by 1/height, so a 64 ×
	/// 128 texture in a 20 box becomes 10 × 20. The UV rectangle picks one cell of a gridSize grid.
	/// For gridSize 4 and atlasIndex 6 (column 2, row 1) it spans (0.5, 0.5) to (0.75, 0.25).
	/// Nothing is drawn without a shader resource view.
	/// </summary>
	public void DrawPreviewImage(Texture2D texture, Vector2 previewSize, Color tintColor, int gridSize, int atlasIndex)
	{
		nint textureShaderResourceView = ImGui.GetTextureShaderResourceView(texture.GetNativeTexturePtr());
		bool isTall = texture.texelSize.x > texture.texelSize.y;
		float aspectScale = (isTall ? (texture.texelSize.y / texture.texelSize.x) : (texture.texelSize.x / texture.texelSize.y));
		Vector2 imageSize = new Vector2(previewSize.x * (isTall ? aspectScale : 1f), previewSize.y * (isTall ? 1f : aspectScale));
		if (textureShaderResourceView != IntPtr.Zero)
		{
			Vector2 cellSize = new Vector2(1f / gridSize, 1f / gridSize);
			Vector2 uvOrigin = new Vector2(cellSize.x * (atlasIndex % gridSize), cellSize.y + cellSize.y * (atlasIndex / gridSize));
			bool interpolate = texture.filterMode == FilterMode.Point;
			ImGui.ImageEmpty(textureShaderResourceView, imageSize, uvOrigin, uvOrigin + new Vector2(cellSize.x, 0f - cellSize.y), tintColor, Vector4.zero, interpolate);
		}
	}

	protected override bool[] GetHideFlags()
	{
		return new bool[3] { false, true, true };
	}
}
