/*
 * Main-menu dialog window that shows a message in the color given on its Window/Lbl text,
 * initializing itself on first use.
 */
using UnityEngine.UI;

public class DialogWindow : MainMenuWindow
{
	private DialogType type;

	private Text dialog_text;

	protected override void Initialize()
	{
		if (CurState == MainMenuWindowState.NotInitialized)
		{
			base.Initialize();
			dialog_text = base.transform.Find("Window/Lbl").GetComponent<Text>();
		}
	}

	public void SetDialog(string msg, UnityEngine.Color txt_color, DialogType type)
	{
		Initialize();
		dialog_text.text = msg;
		dialog_text.color = txt_color;
	}
}
