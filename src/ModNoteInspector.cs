/*
 * Edits a note's text in a multiline box about ten lines high and stores the edits back.
 */
using UnityEngine;

public class ModNoteInspector : ModInspector {
	public void OnInspector(ModReflectedType component) {
		ModNote note = (ModNote)component.GetTarget();

		string text = note.Text;
		ModEditorGui.InputTextMultiline("##text", ref text, "", new Vector2(-1, ImGui.GetFontSize() * 10 + 8));
		note.Text = text;
	}
}
