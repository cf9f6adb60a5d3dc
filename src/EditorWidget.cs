/// <summary>
/// Base class for ImGui editor panels: subclasses override the empty Init, Update, LateUpdate, Draw
/// and PostDraw hooks and wrap their drawing in a Begin call and its matching End call. Every Begin
/// variant opens its window or main menu bar under WidgetName. It then pushes a disabled item flag
/// and half alpha when m_disableWindowOnPlayMode is set and the editor state is not Editing. The
/// End calls reset alpha and pop that flag before closing. BeginWindow pushes even when ImGui.Begin
/// returns false, so EndWindow must still follow it, whereas BeginMainMenuBar pushes only on
/// success.
/// </summary>
public class EditorWidget
{
	public bool IsOpen = true;
	protected bool m_disableWindowOnPlayMode = true;

	public bool IsFocused { get; set; }

	public bool IsHovered { get; set; }

	public bool IsDragTarget { get; set; }

	public string WidgetName { get; set; }

	public virtual void Init()
	{
	}

	public virtual void Update()
	{
	}

	public virtual void LateUpdate()
	{
	}

	public virtual void Draw()
	{
	}

	public virtual void PostDraw()
	{
	}

	public void SetWindowFocus()
	{
		ImGui.SetWindowFocus(WidgetName);
	}

	protected virtual bool BeginWindow(ImGuiWindowFlags flags = ImGuiWindowFlags.None)
	{
		bool result = ImGui.Begin(WidgetName, flags);
		BeginDisabledWindow();
		return result;
	}

	protected virtual bool BeginCloseableWindow(ImGuiWindowFlags flags = ImGuiWindowFlags.None)
	{
		bool result = ImGui._BeginOpen(WidgetName, ref IsOpen, flags);
		BeginDisabledWindow();
		return result;
	}

	protected virtual bool BeginMainMenuBar()
	{
		if (ImGui.BeginMainMenuBar())
		{
			BeginDisabledWindow();
			return true;
		}
		return false;
	}

	protected void BeginDisabledWindow()
	{
		bool disabled = m_disableWindowOnPlayMode && EditorSystem.Instance.State != EditorState.Editing;
		ImGui.PushItemFlag(ImGuiItemFlags.Disabled, disabled);
		ImGui.SetStyleAlpha(disabled ? 0.5f : 1f);
	}

	protected virtual void EndWindow()
	{
		EndDisabledWindow();
		ImGui.End();
	}

	protected virtual void EndMainMenuBar()
	{
		EndDisabledWindow();
		ImGui.EndMainMenuBar();
	}

	protected void EndDisabledWindow()
	{
		ImGui.SetStyleAlpha(1f);
		ImGui.PopItemFlag();
	}
}
