/*
 * Serializable data for one popup choice button: its label, cost, item cost, icon and the trigger
 * run on selection. The popup action and its inspector read and write it through properties, and
 * it draws its own icon picker.
 */
using System;
using UnityEngine;

namespace ModSystem.Logic;

[Serializable]
public class InteractionPopupChoice
{
	[SerializeField]
	private string m_buttonText;

	[SerializeField]
	private int m_costAmount;

	[SerializeField]
	private InteractionCostType m_costType;

	/// <summary>
	/// Kept when the cost type changes, so switching back to Item restores the last item chosen.
	/// </summary>
	[SerializeField]
	private Items m_itemCostType = Items.Present;

	[SerializeField]
	private ModLogicTrigger m_onSelectTrigger = new ModLogicTrigger();

	[SerializeField]
	private ModAction[] m_actions;

	[SerializeField]
	private ModAssetReference<Texture2D> m_choiceIconReference = new ModAssetReference<Texture2D>();

	public Texture2D ChoiceIcon
	{
		get
		{
			return m_choiceIconReference.Asset;
		}
		set
		{
			m_choiceIconReference.Asset = value;
		}
	}

	public string ChoiceLabel
	{
		get
		{
			return m_buttonText;
		}
		set
		{
			m_buttonText = value;
		}
	}

	/// <summary>
	/// Any cost type other than None counts as a cost, whatever CostAmount holds, including 0.
	/// </summary>
	public bool HasACost => m_costType != InteractionCostType.None;

	public int CostAmount
	{
		get
		{
			return m_costAmount;
		}
		set
		{
			m_costAmount = value;
		}
	}

	public InteractionCostType CostType
	{
		get
		{
			return m_costType;
		}
		set
		{
			m_costType = value;
		}
	}

	public Items ItemCostType
	{
		get
		{
			return m_itemCostType;
		}
		set
		{
			m_itemCostType = value;
		}
	}

	public ModAction[] Actions
	{
		get
		{
			return m_actions;
		}
		set
		{
			m_actions = value;
		}
	}

	public ModLogicTrigger OnSelectTrigger
	{
		get
		{
			return m_onSelectTrigger;
		}
		set
		{
			m_onSelectTrigger = value;
		}
	}

	/// <summary>
	/// Does nothing if the icon reference is null; the ##index suffix keeps each choice's widget ID
	/// distinct.
	/// </summary>
	public void DrawIconInput(int index)
	{
		if (m_choiceIconReference != null)
		{
			object obj = m_choiceIconReference.Asset;
			ModEditorGui.HelpMarker("Show a small icon image on the button. This will override the icon that shows the cost associated with the button (if any).\nLeave this blank to show the cost icon.");
			ModEditorGui.InputObject($"Custom Icon##{index}", "ChoiceIcon", typeof(InteractionPopupChoice), obj, this, AssetLocation.Internal | AssetLocation.External);
			m_choiceIconReference.Asset = ((obj == null) ? null : ((Texture2D)obj));
		}
	}
}
