/*
 * Exposes a native editor UI library to managed code as one static class of platform-invoke
 * declarations and thin wrappers. The wrappers turn native out or ref results into return values,
 * fill in default sizes, colours and UV ranges, or choose between separately named exports that
 * act as overloads. The larger helpers handle marshalling: text editing round-trips UTF-8 through
 * one shared 8192-byte static buffer, formatted text packs its arguments into a temporary
 * unmanaged block, and TextParse splits a string at angle brackets into plain and link segments.
 * The file dialog helper passes a static callback and folder to native code and imports the chosen
 * file into the current mod.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using UnityEngine;

/// <summary>
/// Every member is static, and the few static fields (uv0, uv1, tmpBuf, folder,
/// fileDialogueCallback) are shared by all callers, so changing one of them changes the behaviour
/// of every method that reads it.
/// </summary>
public class ImGui
{
	/// <summary>
	/// Every DllImport in the class names this constant except GetActiveWindow, which loads from
	/// user32.dll, so the native binary can be renamed by editing this one value.
	/// </summary>
	public const string ModEditorDLL = "ModEditorPlugin_Release";
	#region Enums

	/// <summary>
	/// States of TextParse: Outer collects plain text, InnerValue collects the link target after
	/// the first delimiter, and InnerText collects the visible link label after the second
	/// delimiter.
	/// </summary>
	private enum ParseState
	{
		Outer,
		InnerValue,
		InnerText,
	}

	#endregion

	#region Unity Plugin Methods

	/// <summary>
	/// Imports without an explicit CallingConvention use the platform default, Winapi, which is
	/// StdCall on 32-bit Windows and the single native convention on 64-bit. Cdecl is declared
	/// explicitly on the others, so any new import must state the convention its export is compiled
	/// with.
	/// </summary>
	[DllImport(ModEditorDLL)] public static extern void SetTimeFromUnity(float t);
	[DllImport(ModEditorDLL, CallingConvention = CallingConvention.Cdecl)] public static extern void SetDisplayInfo(ImGuiDisplayInfo info);
	[DllImport(ModEditorDLL, CallingConvention = CallingConvention.Cdecl)] public static extern void SetMouseInfo(ImGuiMouseInfo info);
	[DllImport(ModEditorDLL, CallingConvention = CallingConvention.Cdecl)] public static extern void SetShowDemoWindow(bool value);
	[DllImport(ModEditorDLL, CallingConvention = CallingConvention.Cdecl)] public static extern void AddInputCharacter(uint c);
	[DllImport(ModEditorDLL, CallingConvention = CallingConvention.Cdecl)] public static extern void SetKeyMap(ImGuiKey key, int value);
	[DllImport(ModEditorDLL, CallingConvention = CallingConvention.Cdecl)] public static extern void SetKeyDown(int index, bool value);
	[DllImport(ModEditorDLL, CallingConvention = CallingConvention.Cdecl)] public static extern bool IsKeyDown(ImGuiKey key);
	[DllImport(ModEditorDLL, CallingConvention = CallingConvention.Cdecl)] public static extern void SetKeyModFlags(ImGuiKeyModFlags keyModFlags);

	/// <summary>
	/// The marshaller turns the delegate into a native function pointer that does not keep the
	/// delegate alive, so the caller must hold a reference to it for as long as native code may
	/// call it. The same applies to SetUnityLogCallback until ClearUnityLogCallback is called.
	/// </summary>
	[DllImport(ModEditorDLL)] public static extern void SetImGuiDrawCallback([MarshalAs(UnmanagedType.FunctionPtr)] ImGuiDrawCallback callbackPointer);
	[DllImport(ModEditorDLL)] public static extern void SetUnityLogCallback([MarshalAs(UnmanagedType.FunctionPtr)] LogCallback callbackPointer);
	[DllImport(ModEditorDLL)] public static extern void ClearUnityLogCallback();

	[DllImport(ModEditorDLL)] public static extern IntPtr GetTextureShaderResourceView(IntPtr texture, bool setFormat = false);
	[DllImport(ModEditorDLL)] public static extern void ReleaseTextureShaderResourceView(IntPtr texture);

	/// <summary>
	/// Unity's Matrix4x4 is passed by value as sixteen floats in its field order, m00, m10, m20,
	/// m30, m01 and so on, which is column by column; the native side receives that layout.
	/// </summary>
	[DllImport(ModEditorDLL)] public static extern void SetViewMatrix(UnityEngine.Matrix4x4 matrix);
	[DllImport(ModEditorDLL)] public static extern void SetProjectionMatrix(UnityEngine.Matrix4x4 matrix);
	/// <summary>
	/// Both planes are passed as Vector4 values; only the field layout (x, y, z, w) crosses the
	/// boundary, so the parameter names are the only hint of which vector is a position and which
	/// is a normal.
	/// </summary>
	[DllImport(ModEditorDLL)] public static extern void SetCameraPlane(UnityEngine.Vector4 cameraPlanePos, UnityEngine.Vector4 camerPlaneNormal);

	#endregion

	#region ImGui

	[DllImport(ModEditorDLL)] public static extern bool NewFrame();
	[DllImport(ModEditorDLL)] public static extern void CreateImGuiContext();
	[DllImport(ModEditorDLL)] public static extern void DestroyImGuiContext();
	[DllImport(ModEditorDLL)] public static extern void OnPreDraw();
	[DllImport(ModEditorDLL)] public static extern void OnPostDraw();
	[DllImport(ModEditorDLL)] public static extern void Render();

	/// <summary>
	/// Two public Begin overloads map to two separately named exports because a native export
	/// cannot be overloaded. The ref bool form lets the callee change the caller's flag, while the
	/// first form passes no flag at all.
	/// </summary>
	public static bool Begin(string name, ImGuiWindowFlags flags = ImGuiWindowFlags.None) { return _Begin(name, flags); }
	public static bool Begin(string name, ref bool open, ImGuiWindowFlags flags = ImGuiWindowFlags.None) { return _BeginOpen(name, ref open, flags); }
	/// <summary>
	/// The name is marshalled as an ANSI, zero-terminated char pointer; characters outside the
	/// current code page do not survive that conversion.
	/// </summary>
	[DllImport(ModEditorDLL, CallingConvention = CallingConvention.Cdecl)] public static extern bool _Begin([MarshalAs(UnmanagedType.LPStr)] string name, ImGuiWindowFlags flags = ImGuiWindowFlags.None);
	[DllImport(ModEditorDLL, CallingConvention = CallingConvention.Cdecl)] public static extern bool _BeginOpen([MarshalAs(UnmanagedType.LPStr)] string name, ref bool open, ImGuiWindowFlags flags = ImGuiWindowFlags.None);
	[DllImport(ModEditorDLL, CallingConvention = CallingConvention.Cdecl)] public static extern void End();

	[DllImport(ModEditorDLL, CallingConvention = CallingConvention.Cdecl)] public static extern void Text(string fmt);
	[DllImport(ModEditorDLL, CallingConvention = CallingConvention.Cdecl)] public static extern void TextUnformatted(string text);
	[DllImport(ModEditorDLL, CallingConvention = CallingConvention.Cdecl)] public static extern void TextDisabled(string fmt);
	[DllImport(ModEditorDLL, CallingConvention = CallingConvention.Cdecl)] public static extern void TextWrapped(string fmt);

	/// <summary>
	/// Centres a single line by moving the cursor before drawing. For example, a window width of
	/// 400 and a text width of 100 put the cursor at x = (400 - 100) * 0.5 = 150. Both widths are
	/// measured first because CalcTextSize and GetWindowSize report on the current window state.
	/// </summary>
	public static void TextCentered(string fmt)
	{
		var windowWidth = GetWindowSize().x;
		var textWidth = CalcTextSize(fmt).x;
		// If the text is wider than the window the result is negative, e.g. (100 - 300) * 0.5 =
		// -100, and the cursor is placed left of the origin.
		ImGui.ImGuiSetCursorPosX((windowWidth - textWidth) * 0.5f);
		ImGui.Text(fmt);
	}

	/// <summary>
	/// Walks the string one character at a time, drawing plain text and links inline. Trace "Go
	/// &lt;u&gt;site&gt; now": "Go " is drawn as text at the first '&lt;'; "u" becomes the url at
	/// the '&gt;'; "site" is drawn through TextURL with url "u" at the next '&gt;'; and " now" is
	/// drawn when the last character is reached. An empty string draws nothing and returns false.
	/// </summary>
	public static bool TextParse(string fmt, bool openFromDLL = true)
	{
		var word = "";
		bool urlClicked = false;
		string url = "";
		var state = ParseState.Outer;
		for (int i = 0; i < fmt.Length; i++)
		{
			// '<' and '>' are interchangeable here: whichever appears, the state moves on one
			// step, so "a>u<b<" parses the same as "a<u>b>".
			if (fmt[i] == '<' || fmt[i] == '>')
			{
				// Outer flushes the pending plain text, even when it is empty, before link parsing
				// starts; InnerValue only stores the target, drawing nothing; InnerText draws the
				// link and returns to plain text.
				switch (state)
				{
					case ParseState.Outer:
						ImGui.Text(word);
						state = ParseState.InnerValue;
						break;
					case ParseState.InnerValue:
						url = word;
						state = ParseState.InnerText;
						break;
					case ParseState.InnerText:
						// The sameLine flags are both true so the link sits on the line of the
						// text around it. urlClicked is overwritten by every link, so with several
						// links only the last one's click result is returned.
						urlClicked = ImGui.TextURL(word, url, true, true, openFromDLL);
						state = ParseState.Outer;
						break;
				}
				// Clearing the buffer at every delimiter keeps the delimiters themselves out of
				// both the drawn text and the url.
				word = "";
				continue;
			}

			word += fmt[i];
			// The trailing segment is flushed only when the final character is not a delimiter; if
			// the string ends on a delimiter, its segment was already handled in the switch and
			// nothing more is drawn.
			if (i == fmt.Length - 1)
			{
				ImGui.Text(word);
			}
		}

		return urlClicked;
	}

	[DllImport(ModEditorDLL, CallingConvention = CallingConvention.Cdecl)] public static extern bool Checkbox(string label, ref bool value);
	/// <summary>
	/// Returns the checkbox's new value, not the "changed" flag the ref form returns. The input is
	/// copied into outV so the caller's argument is untouched; for example, passing false and
	/// clicking the box this frame returns true.
	/// </summary>
	public static bool Checkbox(string label, bool value)
	{
		bool outV = value;
		ImGui.Checkbox(label, ref outV);
		return outV;
	}

	[DllImport(ModEditorDLL, CallingConvention = CallingConvention.Cdecl)] public static extern bool _Button(string label, UnityEngine.Vector2 size);
	/// <summary>
	/// A zero size is passed when none is given; the native side alone decides how a zero size is
	/// laid out.
	/// </summary>
	public static bool Button(string label) {return _Button(label, UnityEngine.Vector2.zero);}
	public static bool Button(string label, UnityEngine.Vector2 size) {return _Button(label, size);}



	[DllImport(ModEditorDLL, CallingConvention = CallingConvention.Cdecl)] public static extern bool BeginMainMenuBar();
	[DllImport(ModEditorDLL, CallingConvention = CallingConvention.Cdecl)] public static extern void EndMainMenuBar();
	[DllImport(ModEditorDLL, CallingConvention = CallingConvention.Cdecl)] public static extern bool BeginMenuBar();
	[DllImport(ModEditorDLL, CallingConvention = CallingConvention.Cdecl)] public static extern void EndMenuBar();
	[DllImport(ModEditorDLL, CallingConvention = CallingConvention.Cdecl)] public static extern bool BeginMenu(string label, bool enabled = true);

	[DllImport(ModEditorDLL, CallingConvention = CallingConvention.Cdecl)] public static extern bool EndMenu2();
	/// <summary>
	/// The public EndMenu keeps the usual name while the export is named EndMenu2, and it forwards
	/// the bool result unchanged.
	/// </summary>
	public static bool EndMenu() { return EndMenu2(); }


	[DllImport(ModEditorDLL, CallingConvention = CallingConvention.Cdecl)] public static extern bool _MenuItem(string label);
	/// <summary>
	/// Each MenuItem overload forwards to its own export (_MenuItem, _MenuItemShortcut,
	/// _MenuItemSelected), since a native export cannot be overloaded. Only the ref form lets the
	/// callee update the caller's selected flag.
	/// </summary>
	public static bool MenuItem(string label) { return _MenuItem(label); }

	[DllImport(ModEditorDLL, CallingConvention = CallingConvention.Cdecl)] public static extern bool _MenuItemShortcut(string label, string shortcut, bool selected = false, bool enabled = true);
	public static bool MenuItem(string label, string shortcut, bool selected = false, bool enabled = true) { return _MenuItemShortcut(label, shortcut, selected, enabled); }

	[DllImport(ModEditorDLL, CallingConvention = CallingConvention.Cdecl)] public static extern bool _MenuItemSelected(string label, string shortcut, ref bool selected, bool enabled = true);
	public static bool MenuItem(string label, string shortcut, ref bool selected, bool enabled = true) { return _MenuItemSelected(label, shortcut, ref selected, enabled); }


	[DllImport(ModEditorDLL, CallingConvention = CallingConvention.Cdecl)] public static extern void Separator();


	[DllImport(ModEditorDLL, CallingConvention = CallingConvention.Cdecl)] public static extern void SameLine(float offset_from_start_x = 0f);

	[DllImport(ModEditorDLL, CallingConvention = CallingConvention.Cdecl)] public static extern void SetItemDefaultFocus();
	[DllImport(ModEditorDLL, CallingConvention = CallingConvention.Cdecl)] public static extern void SetKeyboardFocusHere(int offset = 0);

	[DllImport(ModEditorDLL, CallingConvention = CallingConvention.Cdecl)] public static extern bool IsAnyItemActive();
	[DllImport(ModEditorDLL, CallingConvention = CallingConvention.Cdecl)] public static extern bool IsItemActive();
	[DllImport(ModEditorDLL, CallingConvention = CallingConvention.Cdecl)] public static extern bool IsItemActivated();
	[DllImport(ModEditorDLL, CallingConvention = CallingConvention.Cdecl)] public static extern bool IsItemDeactivated();
	[DllImport(ModEditorDLL, CallingConvention = CallingConvention.Cdecl)] public static extern bool IsItemDeactivatedAfterEdit();

	#region Columns

	[DllImport(ModEditorDLL, CallingConvention = CallingConvention.Cdecl)] public static extern void Columns(int count = 1);
	[DllImport(ModEditorDLL, CallingConvention = CallingConvention.Cdecl)] public static extern void NextColumn();
	[DllImport(ModEditorDLL, CallingConvention = CallingConvention.Cdecl)] public static extern void BeginGroup();
	[DllImport(ModEditorDLL, CallingConvention = CallingConvention.Cdecl)] public static extern void EndGroup();

	#endregion

	#region Sliders

	[DllImport(ModEditorDLL, CallingConvention = CallingConvention.Cdecl)] public static extern bool DragFloat(string label, ref float v, float v_speed = 1.0f, float v_min = 0.0f, float v_max = 0.0f, string format = "%.3f", float power = 1.0f);
	[DllImport(ModEditorDLL, CallingConvention = CallingConvention.Cdecl)] public static extern bool SliderFloat(string label, ref float v, float v_min = 0.0f, float v_max = 0.0f, string format = "%.3f", float power = 1.0f);
	[DllImport(ModEditorDLL, CallingConvention = CallingConvention.Cdecl)] public static extern bool SliderInt(string label, ref int v, int v_min = 0, int v_max = 0, string format = "%df");
	[DllImport(ModEditorDLL, CallingConvention = CallingConvention.Cdecl)] public static extern bool SliderFloat3(string label, ref UnityEngine.Vector3 v, float v_min = 0.0f, float v_max = 0.0f, string format = "%.3f", float power = 1.0f);

	#endregion

	#region Inputs

	[DllImport(ModEditorDLL, CallingConvention = CallingConvention.Cdecl)] public static extern bool InputDouble(string label, ref double v, double step = 0, double step_fast = 0, string format = "%.3f", ImGuiInputTextFlags flags = ImGuiInputTextFlags.None);
	[DllImport(ModEditorDLL, CallingConvention = CallingConvention.Cdecl)] public static extern bool InputFloat(string label, ref float v, float step = 0f, float step_fast = 0f, string format = "%.3f", ImGuiInputTextFlags flags = ImGuiInputTextFlags.None);
	[DllImport(ModEditorDLL, CallingConvention = CallingConvention.Cdecl)] public static extern bool InputFloat2(string label, ref UnityEngine.Vector2 v, string format = "%.3f", ImGuiInputTextFlags flags = ImGuiInputTextFlags.None);
	/// <summary>
	/// The B variants take an integer decimal precision in place of a format string; the plain
	/// variants pass the format string as given.
	/// </summary>
	[DllImport(ModEditorDLL, CallingConvention = CallingConvention.Cdecl)] public static extern bool InputFloat2B(string label, ref UnityEngine.Vector2 v, int decimal_precision, ImGuiInputTextFlags flags = ImGuiInputTextFlags.None);
	[DllImport(ModEditorDLL, CallingConvention = CallingConvention.Cdecl)] public static extern bool InputFloat3(string label, ref UnityEngine.Vector3 v, string format = "%.3f", ImGuiInputTextFlags flags = ImGuiInputTextFlags.None);
	[DllImport(ModEditorDLL, CallingConvention = CallingConvention.Cdecl)] public static extern bool InputFloat3B(string label, ref UnityEngine.Vector3 v, int decimal_precision, ImGuiInputTextFlags flags = ImGuiInputTextFlags.None);
	[DllImport(ModEditorDLL, CallingConvention = CallingConvention.Cdecl)] public static extern bool InputFloat4(string label, ref UnityEngine.Vector4 v, string format = "%.3f", ImGuiInputTextFlags flags = ImGuiInputTextFlags.None);
	[DllImport(ModEditorDLL, CallingConvention = CallingConvention.Cdecl)] public static extern bool InputFloat4B(string label, ref UnityEngine.Vector4 v, int decimal_precision, ImGuiInputTextFlags flags = ImGuiInputTextFlags.None);
	[DllImport(ModEditorDLL, CallingConvention = CallingConvention.Cdecl)] public static extern bool SliderFloat4(string label, ref UnityEngine.Vector4 v, float v_min = 0.0f, float v_max = 0.0f, string format = "%.3f", float power = 1.0f);
	[DllImport(ModEditorDLL, CallingConvention = CallingConvention.Cdecl)] public static extern bool InputInt(string label, ref int v, int step = 1, int stepFast = 100, ImGuiInputTextFlags flags = ImGuiInputTextFlags.None);
	/// <summary>
	/// Both InputScalar overloads pass the address of an 8-byte variable, so data_type must name a
	/// type the native side can store in those eight bytes.
	/// </summary>
	[DllImport(ModEditorDLL, CallingConvention = CallingConvention.Cdecl)] public static extern bool InputScalar(string label, ImGuiDataType data_type, ref ulong p_data, ulong p_step = 0, ulong p_step_fast = 0, string format = null, ImGuiInputTextFlags flags = ImGuiInputTextFlags.None);
	[DllImport(ModEditorDLL, CallingConvention = CallingConvention.Cdecl)] public static extern bool InputScalar(string label, ImGuiDataType data_type, ref long p_data, long p_step = 0, long p_step_fast = 0, string format = null, ImGuiInputTextFlags flags = ImGuiInputTextFlags.None);


	#endregion

	#region Trees

	[DllImport(ModEditorDLL, CallingConvention = CallingConvention.Cdecl)] public static extern bool CollapsingHeader(string label, ImGuiTreeNodeFlags flags = ImGuiTreeNodeFlags.None);
	/// <summary>
	/// p_open is passed by ref so the header's close state can be written back into the caller's
	/// variable.
	/// </summary>
	[DllImport(ModEditorDLL, CallingConvention = CallingConvention.Cdecl)] public static extern bool CloseableCollapsingHeader(string label, ref bool p_open, ImGuiTreeNodeFlags flags = ImGuiTreeNodeFlags.None);
	[DllImport(ModEditorDLL, CallingConvention = CallingConvention.Cdecl)] public static extern void SetNextItemOpen(bool is_open, ImGuiCond cond = ImGuiCond.None);

	[DllImport(ModEditorDLL, CallingConvention = CallingConvention.Cdecl)] public static extern void Indent(float indent_w = 0f);
	[DllImport(ModEditorDLL, CallingConvention = CallingConvention.Cdecl)] public static extern void Unindent(float indent_w = 0f);

	[DllImport(ModEditorDLL, CallingConvention = CallingConvention.Cdecl)] public static extern bool TreeNodeEx(string label, ImGuiTreeNodeFlags flags = ImGuiTreeNodeFlags.None);
	[DllImport(ModEditorDLL, CallingConvention = CallingConvention.Cdecl)] public static extern void TreePop();

	[DllImport(ModEditorDLL, CallingConvention = CallingConvention.Cdecl)] public static extern void PushItemWidth(float item_width);
	[DllImport(ModEditorDLL, CallingConvention = CallingConvention.Cdecl)] public static extern void PopItemWidth();
	#endregion

	#region Window

	[DllImport(ModEditorDLL, CallingConvention = CallingConvention.Cdecl)] public static extern float GetWindowWidth();
	[DllImport(ModEditorDLL)] public static extern void GetItemRectSize(out UnityEngine.Vector2 val);
	/// <summary>
	/// Each of these getter wrappers pre-sets the result to zero, calls the out or ref export and
	/// returns the filled value. The same pattern repeats for cursor, window, item-rect, style and
	/// mouse positions below.
	/// </summary>
	public static UnityEngine.Vector2 GetItemRectSize() { UnityEngine.Vector2 outV = UnityEngine.Vector2.zero; ImGui.GetItemRectSize(out outV); return outV; }

	[DllImport(ModEditorDLL, CallingConvention = CallingConvention.Cdecl)] public static extern void GetCursorScreenPos(out UnityEngine.Vector2 pos);
	[DllImport(ModEditorDLL, CallingConvention = CallingConvention.Cdecl)] public static extern void SetCursorScreenPos(UnityEngine.Vector2 pos);

	[DllImport(ModEditorDLL, CallingConvention = CallingConvention.Cdecl)] public static extern void ImGuiGetCursorPos(out UnityEngine.Vector2 pos);
	[DllImport(ModEditorDLL, CallingConvention = CallingConvention.Cdecl)] public static extern void ImGuiSetCursorPos(UnityEngine.Vector2 pos);
	[DllImport(ModEditorDLL, CallingConvention = CallingConvention.Cdecl)] public static extern void ImGuiSetCursorPosX(float x);
	[DllImport(ModEditorDLL, CallingConvention = CallingConvention.Cdecl)] public static extern void ImGuiSetCursorPosY(float y);
	/// <summary>
	/// ImRect is returned by value, so its managed field layout has to match the native struct
	/// exactly for the returned corners to read correctly.
	/// </summary>
	[DllImport(ModEditorDLL, CallingConvention = CallingConvention.Cdecl)] public static extern ImRect GetWorkRect();

	public static UnityEngine.Vector2 GetCursorScreenPos() { UnityEngine.Vector2 outV = UnityEngine.Vector2.zero; GetCursorScreenPos(out outV); return outV; }
	public static UnityEngine.Vector2 GetCursorPos() { UnityEngine.Vector2 outV = UnityEngine.Vector2.zero; ImGuiGetCursorPos(out outV); return outV; }

	#region Images
	/// <summary>
	/// The default UVs run from (0,1) to (1,0), so the image's top edge samples v = 1 and its
	/// bottom edge v = 0. That is the vertical reverse of a (0,0) to (1,1) mapping. These fields
	/// are public and mutable, so reassigning them changes every Image and NoBlendImage overload
	/// that does not take explicit UVs.
	/// </summary>
	public static UnityEngine.Vector2 uv0 = new UnityEngine.Vector2(0,1);
	public static UnityEngine.Vector2 uv1 = new UnityEngine.Vector2(1,0);
	[DllImport(ModEditorDLL)] public static extern void _Image(IntPtr user_texture_id, UnityEngine.Vector2 size, UnityEngine.Vector2 uv0, UnityEngine.Vector2 uv1, UnityEngine.Vector4 tint_color);
	/// <summary>
	/// Overloads without a tint pass Vector4.one, all four components 1, and overloads without UVs
	/// use the shared uv0 and uv1 fields.
	/// </summary>
	public static void Image(IntPtr user_texture_id, UnityEngine.Vector2 size) { _Image(user_texture_id, size, uv0, uv1, UnityEngine.Vector4.one); }
	public static void Image(IntPtr user_texture_id, UnityEngine.Vector2 size, UnityEngine.Vector2 uv0, UnityEngine.Vector2 uv1) { _Image(user_texture_id, size, uv0, uv1, UnityEngine.Vector4.one); }
	public static void Image(IntPtr user_texture_id, UnityEngine.Vector2 size, UnityEngine.Vector2 uv0, UnityEngine.Vector2 uv1, UnityEngine.Vector4 tint_color) { _Image(user_texture_id, size, uv0, uv1, tint_color); }
	public static void Image(IntPtr user_texture_id, UnityEngine.Vector2 size, UnityEngine.Vector4 tint_color) { _Image(user_texture_id, size, uv0, uv1, tint_color); }

	[DllImport(ModEditorDLL)] public static extern void _NoBlendImage(IntPtr user_texture_id, UnityEngine.Vector2 size, UnityEngine.Vector2 uv0, UnityEngine.Vector2 uv1, UnityEngine.Vector4 tint_color);
	public static void NoBlendImage(IntPtr user_texture_id, UnityEngine.Vector2 size) { _NoBlendImage(user_texture_id, size, uv0, uv1, UnityEngine.Vector4.one); }

	public static void NoBlendImage(IntPtr user_texture_id, UnityEngine.Vector2 size, UnityEngine.Vector2 uv0, UnityEngine.Vector2 uv1) { _NoBlendImage(user_texture_id, size, uv0, uv1, UnityEngine.Vector4.one); }

	public static void NoBlendImage(IntPtr user_texture_id, UnityEngine.Vector2 size, UnityEngine.Vector2 uv0, UnityEngine.Vector2 uv1, UnityEngine.Vector4 tint_color) { _NoBlendImage(user_texture_id, size, uv0, uv1, tint_color); }

	[DllImport(ModEditorDLL)] public static extern void _ImageEmpty(IntPtr user_texture_id, UnityEngine.Vector2 size, UnityEngine.Vector2 uv0, UnityEngine.Vector2 uv1, UnityEngine.Vector4 tint_color, UnityEngine.Vector4 border_col, bool pointFilter);

	/// <summary>
	/// Short overloads pass a tint of Vector4.one, a border colour of Vector4.zero and pointFilter
	/// false.
	/// </summary>
	public static void ImageEmpty(IntPtr user_texture_id, UnityEngine.Vector2 size) { _ImageEmpty(user_texture_id, size, uv0, uv1, UnityEngine.Vector4.one, UnityEngine.Vector4.zero, false); }
	public static void ImageEmpty(IntPtr user_texture_id, UnityEngine.Vector2 size, UnityEngine.Vector2 uv0, UnityEngine.Vector2 uv1) { _ImageEmpty(user_texture_id, size, uv0, uv1, UnityEngine.Vector4.one, UnityEngine.Vector4.zero, false); }
	public static void ImageEmpty(IntPtr user_texture_id, UnityEngine.Vector2 size, UnityEngine.Vector2 uv0, UnityEngine.Vector2 uv1, UnityEngine.Vector4 tint_color) { _ImageEmpty(user_texture_id, size, uv0, uv1, tint_color, UnityEngine.Vector4.zero, false); }
	public static void ImageEmpty(IntPtr user_texture_id, UnityEngine.Vector2 size, UnityEngine.Vector2 uv0, UnityEngine.Vector2 uv1, UnityEngine.Vector4 tint_color, UnityEngine.Vector4 border_col, bool pointFilter) { _ImageEmpty(user_texture_id, size, uv0, uv1, tint_color, border_col, pointFilter); }

	[DllImport(ModEditorDLL)] public static extern void _RectEmpty(UnityEngine.Vector2 size, UnityEngine.Vector4 tint_color, UnityEngine.Vector4 border_col, float rounding);
	public static void RectEmpty(UnityEngine.Vector2 size, UnityEngine.Vector4 tint_color, UnityEngine.Vector4 border_col, float rounding) { _RectEmpty(size, tint_color, border_col, rounding); }
	#endregion

	#region Child
	/// <summary>
	/// The default size is an all-zero Vector2; BeginChild needs a matching EndChild call.
	/// </summary>
	[DllImport(ModEditorDLL)] public static extern bool BeginChild(string id, UnityEngine.Vector2 size = new UnityEngine.Vector2(), bool border = false, ImGuiWindowFlags flags = ImGuiWindowFlags.None);
	[DllImport(ModEditorDLL)] public static extern void EndChild();
	#endregion

	#region MouseCheck
	[DllImport(ModEditorDLL)] public static extern bool IsMouseDoubleClicked(ImGuiMouseButton button);
	[DllImport(ModEditorDLL)] public static extern bool IsMouseClicked(ImGuiMouseButton button);
	[DllImport(ModEditorDLL)] public static extern void GetWindowContentRegionMax(ref UnityEngine.Vector2 value);
	[DllImport(ModEditorDLL)] public static extern void GetWindowContentRegionMin(ref UnityEngine.Vector2 value);
	/// <summary>
	/// These wrappers pass the zero-initialised vector by ref rather than out, so the native side
	/// receives a real zero value it may read as well as write.
	/// </summary>
	public static UnityEngine.Vector2 GetWindowContentRegionMax() { UnityEngine.Vector2 outV = UnityEngine.Vector2.zero; GetWindowContentRegionMax(ref outV); return outV; }
	public static UnityEngine.Vector2 GetWindowContentRegionMin() { UnityEngine.Vector2 outV = UnityEngine.Vector2.zero; GetWindowContentRegionMin(ref outV); return outV; }
	#endregion
	[DllImport(ModEditorDLL)] public static extern float GetWindowContentRegionWidth();
	[DllImport(ModEditorDLL)] public static extern void GetWindowPos(ref UnityEngine.Vector2 value);
	[DllImport(ModEditorDLL)] public static extern void GetWindowSize(ref UnityEngine.Vector2 value);
	public static UnityEngine.Vector2 GetWindowPos() { UnityEngine.Vector2 outV = UnityEngine.Vector2.zero; GetWindowPos(ref outV); return outV; }
	public static UnityEngine.Vector2 GetWindowSize() { UnityEngine.Vector2 outV = UnityEngine.Vector2.zero; GetWindowSize(ref outV); return outV; }
	[DllImport(ModEditorDLL)] public static extern void SetNextWindowSize(UnityEngine.Vector2 size, ImGuiCond cond = ImGuiCond.None);
	[DllImport(ModEditorDLL)] public static extern void SetNextWindowPos(UnityEngine.Vector2 pos, ImGuiCond cond = ImGuiCond.None, UnityEngine.Vector2 pivot = new UnityEngine.Vector2());
	[DllImport(ModEditorDLL)] public static extern void SetNextWindowSizeConstraints(UnityEngine.Vector2 size_min, UnityEngine.Vector2 size_max);
	[DllImport(ModEditorDLL)] public static extern void SetNextWindowContentSize(UnityEngine.Vector2 size);
	[DllImport(ModEditorDLL)] public static extern float GetColumnWidth(int index);
	[DllImport(ModEditorDLL)] public static extern void SetColumnWidth(int index, float width);

	[DllImport(ModEditorDLL)] public static extern bool BeginTabBar(string label, ImGuiTabBarFlags flags);
	[DllImport(ModEditorDLL)] public static extern void EndTabBar();
	/// <summary>
	/// open is passed by value, so the tab's close state cannot be written back through this
	/// declaration.
	/// </summary>
	[DllImport(ModEditorDLL)] public static extern bool BeginTabItem(string label, bool open, ImGuiTabItemFlags flags = ImGuiTabItemFlags.None);
	[DllImport(ModEditorDLL)] public static extern void EndTabItem();

	[DllImport(ModEditorDLL)] public static extern void BeginToolbar();
	[DllImport(ModEditorDLL)] public static extern void EndToolbar();

	[DllImport(ModEditorDLL)] public static extern bool BeginStatusBar();
	[DllImport(ModEditorDLL)] public static extern void EndStatusBar();
	[DllImport(ModEditorDLL)] public static extern bool InvisibleButton(string label, UnityEngine.Vector2 size);

	#endregion

	#region ImageButtons

	[DllImport(ModEditorDLL)] private static extern bool _ImageButton(System.IntPtr user_texture_id, UnityEngine.Vector2 size, UnityEngine.Vector2 uv0, UnityEngine.Vector2 uv1, int frame_padding, UnityEngine.Vector4 bg_col, UnityEngine.Vector4 tint_col);
	/// <summary>
	/// Forwards every argument unchanged to the private export; it adds no defaults.
	/// </summary>
	public static bool ImageButton(System.IntPtr user_texture_id, UnityEngine.Vector2 size, UnityEngine.Vector2 uv0, UnityEngine.Vector2 uv1, int frame_padding, UnityEngine.Vector4 bg_col, UnityEngine.Vector4 tint_col)
	{
		return _ImageButton(user_texture_id, size, uv0, uv1, frame_padding, bg_col, tint_col);
	}

	#endregion

	#region ItemState

	[DllImport(ModEditorDLL)] public static extern bool IsItemClicked(ImGuiMouseButton mouse_button = ImGuiMouseButton.Left);
	/// <summary>
	/// Builds a click test from two native queries: the mouse button must register a click this
	/// frame and the last item must be hovered under the given flags. Both conditions come from the
	/// same frame state, so call it right after the item it tests.
	/// </summary>
	public static bool IsItemClicked(ImGuiMouseButton mouse_button, ImGuiHoveredFlags hovered_flags = ImGuiHoveredFlags.None)
	{
		bool clicked = ImGui.IsMouseClicked(mouse_button) && ImGui.IsItemHovered(hovered_flags);
		return clicked;
	}
	[DllImport(ModEditorDLL)] public static extern bool IsMouseReleased(ImGuiMouseButton mouse_button = ImGuiMouseButton.Left);
	/// <summary>
	/// Same pattern as IsItemClicked, but it tests the button's release instead of its press, so it
	/// reports true on the frame the button comes up over the last item.
	/// </summary>
	public static bool IsItemClickedRelease(ImGuiMouseButton mouse_button = ImGuiMouseButton.Left, ImGuiHoveredFlags hover_flags = ImGuiHoveredFlags.None)
	{
		bool clicked = ImGui.IsMouseReleased(mouse_button) && ImGui.IsItemHovered(ImGuiHoveredFlags.None);
		return clicked;
	}
	[DllImport(ModEditorDLL)] public static extern bool IsItemHovered(ImGuiHoveredFlags flags = ImGuiHoveredFlags.None);
	[DllImport(ModEditorDLL)] public static extern bool IsWindowFocused(ImGuiFocusedFlags flags = ImGuiFocusedFlags.None);
	[DllImport(ModEditorDLL)] public static extern bool IsWindowHovered(ImGuiHoveredFlags flags = ImGuiHoveredFlags.None);

	/// <summary>
	/// Each PushClipRect needs a matching PopClipRect; the rectangle corners are passed as two
	/// Vector2 values.
	/// </summary>
	[DllImport(ModEditorDLL)] public static extern void PushClipRect(UnityEngine.Vector2 clip_rect_min, UnityEngine.Vector2 clip_rect_max, bool intersect_with_current_clip_rect);
	[DllImport(ModEditorDLL)] public static extern void PopClipRect();
	#endregion

	#region Gizmos

	[DllImport(ModEditorDLL)] public static extern void ImGuizmoSetPerspective(float fov, float aspectRatio, float near, float far);
	[DllImport(ModEditorDLL)] public static extern void ImGuizmoSetOrthographic(bool value);
	[DllImport(ModEditorDLL)] public static extern void ImGuizmoSetDrawlist();
	[DllImport(ModEditorDLL)] public static extern void ImGuizmoBeginFrame();
	[DllImport(ModEditorDLL)] public static extern void ImGuizmoSetRect(float x, float y, float width, float height);
	/// <summary>
	/// matrix and delta are both passed by ref so the native call can write the manipulated
	/// transform and its change back into the caller's variables; the bool result is returned
	/// unchanged.
	/// </summary>
	[DllImport(ModEditorDLL)] public static extern bool ImGuizmoManipulate(ImGuizmoOperation operation, ImGuizmoMode mode, ref UnityEngine.Matrix4x4 matrix, ref UnityEngine.Matrix4x4 delta);
	[DllImport(ModEditorDLL)] public static extern bool ImGuizmoManipulateSnap(ImGuizmoOperation operation, ImGuizmoMode mode, ref UnityEngine.Matrix4x4 matrix, ref UnityEngine.Matrix4x4 delta, UnityEngine.Vector3 snap);
	[DllImport(ModEditorDLL)] public static extern bool ImGuizmoIsUsing();
	[DllImport(ModEditorDLL)] public static extern bool ImGuizmoIsOver();
	[DllImport(ModEditorDLL)] public static extern void ImGuizmoEnable(bool enable);
	#endregion

	#region ID
	[DllImport(ModEditorDLL)] private static extern void PushIDString([MarshalAs(UnmanagedType.LPStr)] string id);
	/// <summary>
	/// PushID has string and int overloads that map to the separately named exports PushIDString
	/// and PushIDInt; each push has to be balanced by PopID.
	/// </summary>
	public static void PushID(string id){ PushIDString(id);}

	[DllImport(ModEditorDLL)] private static extern void PushIDInt(int id);
	public static void PushID(int id){ PushIDInt(id);}
	[DllImport(ModEditorDLL)] public static extern void PopID();
	[DllImport(ModEditorDLL)] public static extern int GetIDInt([MarshalAs(UnmanagedType.LPStr)] string id);
	#endregion

	#region Drag/Drop
	[DllImport(ModEditorDLL)] public static extern bool BeginDragDropSource(ImGuiDragDropFlags flags = ImGuiDragDropFlags.None);
	[DllImport(ModEditorDLL)] public static extern void EndDragDropSource();
	[DllImport(ModEditorDLL)] public static extern bool BeginDragDropTarget();
	[DllImport(ModEditorDLL)] public static extern void EndDragDropTarget();

	/// <summary>
	/// The payload value and the delivery flag are out parameters, so they are set by the native
	/// call whatever the bool result is.
	/// </summary>
	[DllImport(ModEditorDLL, CallingConvention = CallingConvention.Cdecl)] public static extern bool AcceptDragDropPayloadInt([MarshalAs(UnmanagedType.LPStr)] string type, out int payloadOut, out bool isDelivery, ImGuiDragDropFlags flags = ImGuiDragDropFlags.None);
	/// <summary>
	/// The StringBuilder is marshalled as a writable character buffer sized by its capacity, so the
	/// caller has to give it enough capacity for the payload text before calling.
	/// </summary>
	[DllImport(ModEditorDLL, CallingConvention = CallingConvention.Cdecl)] public static extern bool AcceptDragDropPayloadString([MarshalAs(UnmanagedType.LPStr)] string type, StringBuilder payloadOut, out bool isDelivery, ImGuiDragDropFlags flags = ImGuiDragDropFlags.None);

	[DllImport(ModEditorDLL)] public static extern bool SetDragDropPayloadInt([MarshalAs(UnmanagedType.LPStr)] string type, int payload);
	/// <summary>
	/// The int overload forwards to the separately named export SetDragDropPayloadInt, which leaves
	/// the string overload below free to use SetDragDropPayload.
	/// </summary>
	public static bool SetDragDropPayload(string type, int payload) {return SetDragDropPayloadInt(type, payload); }
	[DllImport(ModEditorDLL)] public static extern bool SetDragDropPayload([MarshalAs(UnmanagedType.LPStr)] string type, string payload, int size, ImGuiCond cond = ImGuiCond.None);
	/// <summary>
	/// The byte count is computed with the default encoding, matching the default ANSI conversion
	/// used to marshal the string, plus one for its terminating zero. Any change to either side
	/// must keep the size and the encoding consistent.
	/// </summary>
	public static bool SetDragDropPayload(string type, string payload) { return SetDragDropPayload(type, payload, Encoding.Default.GetByteCount(payload) + 1, ImGuiCond.None); }
	#endregion

	#region Buffers
	/// <summary>
	/// One buffer shared by InputTextEX and InputTextField. Its contents are valid only during a
	/// single call, so calls must not overlap and a value must be read back before the next call
	/// reuses the buffer.
	/// </summary>
	private static byte[] tmpBuf = new byte[8192];

	/// <summary>
	/// With a zero size this overload always ends in the single-line or hint path of the full
	/// InputTextField.
	/// </summary>
	public static bool InputTextField(string label, ref string text, string hint = "", ImGuiInputTextFlags flags = ImGuiInputTextFlags.None) { return InputTextField(label, ref text, UnityEngine.Vector2.zero, hint, flags); }
	/// <summary>
	/// Copies text into tmpBuf, lets the native call edit it in place, then always reads the buffer
	/// back, whatever result says. A null text is treated as empty and comes back as an empty
	/// string.
	/// </summary>
	public static bool InputTextEX(string label, ref string text, UnityEngine.Vector2 size, string hint = "", ImGuiInputTextFlags flags = ImGuiInputTextFlags.None, ImGuiInputTextCallback callback = null)
	{
		if (text == null) { text = ""; }
		var buf = Encoding.UTF8.GetBytes(text);
		// At most tmpBuf.Length - 4 = 8188 bytes are copied, which leaves room for the terminating
		// zero. A 10000-byte UTF-8 string is cut to 8188 bytes, and tmpBuf[8188] becomes 0. The
		// limit counts bytes, not characters.
		var length = Math.Min(buf.Length, tmpBuf.Length - 4);
		Array.Copy(buf, tmpBuf, length);
		// The zero marks the end of the new text; bytes after it may still hold text from an
		// earlier, longer call, which the read-back scan ignores.
		tmpBuf[length] = 0;

		// The full buffer length is passed, not the text length, so edits can grow the text up to
		// the buffer's capacity.
		var result = InputTextEx(label, hint, tmpBuf, (ulong)tmpBuf.Length, size, flags);

		var textLen = 0;
		// textLen ends at the index of the first zero byte. For "abcd" the zero is at index 4, so
		// four bytes are decoded; a zero at index 0 yields an empty string.
		for (int i = 0; i < tmpBuf.Length; i++) { textLen = i; if (tmpBuf[i] == 0) break; }
		if (textLen > 0) { text = Encoding.UTF8.GetString(tmpBuf, 0, textLen); }
		else { text = ""; }
		return result;
	}

	/// <summary>
	/// Same copy-in and read-back scheme as InputTextEX, but the native call is chosen from hint
	/// and size, and the text is only read back when the call reports a change. A null text is set
	/// to empty before copying.
	/// </summary>
	public static bool InputTextField(string label, ref string text, UnityEngine.Vector2 size, string hint = "", ImGuiInputTextFlags flags = ImGuiInputTextFlags.None, ImGuiInputTextCallback callback = null)
	{
		if (text == null) { text = ""; }
		var buf = Encoding.UTF8.GetBytes(text);
		var length = Math.Min(buf.Length, tmpBuf.Length - 4);
		Array.Copy(buf, tmpBuf, length);
		tmpBuf[length] = 0;

		bool result = false;
		// An empty hint with a zero height uses single-line InputText. An empty hint with any
		// non-zero height uses the multiline export and forwards callback. A non-empty hint always
		// uses InputTextWithHint, which takes no size, so size is not used on that path.
		if (hint == "")
		{
			if (size.y == 0f)
				result = InputText(label, tmpBuf, (ulong)tmpBuf.Length, flags);
			else
				result = InputTextMultilineCallback(label, tmpBuf, (ulong)tmpBuf.Length, size, flags, callback, IntPtr.Zero);
		}
		else
		{
			result = InputTextWithHint(label, hint, tmpBuf, (ulong)tmpBuf.Length, flags);
		}
		// When nothing changed, text is left exactly as the caller passed it (apart from null
		// becoming empty), and the buffer is not decoded.
		if (result)
		{
			var textLen = 0;
			for (int i = 0; i < tmpBuf.Length; i++) { textLen = i; if (tmpBuf[i] == 0) break; }
			if (textLen > 0) { text = Encoding.UTF8.GetString(tmpBuf, 0, textLen); }
			else { text = ""; }
		}
		return result;
	}
	[DllImport(ModEditorDLL)] private static extern bool InputTextEx([MarshalAs(UnmanagedType.LPStr)] string label, [MarshalAs(UnmanagedType.LPStr)] string hint, byte[] buf, ulong buf_size, UnityEngine.Vector2 size, ImGuiInputTextFlags flags);
	[DllImport(ModEditorDLL)] private static extern bool InputText([MarshalAs(UnmanagedType.LPStr)] string label, byte[] buf, ulong buf_size, ImGuiInputTextFlags flags);
	[DllImport(ModEditorDLL, CallingConvention = CallingConvention.Cdecl)] private static extern bool InputTextCallback([MarshalAs(UnmanagedType.LPStr)] string label, byte[] buf, ulong buf_size, ImGuiInputTextFlags flags, [MarshalAs(UnmanagedType.FunctionPtr)] ImGuiInputTextCallback callback, IntPtr user_data);

	[DllImport(ModEditorDLL)] public static extern bool InputTextMultiline([MarshalAs(UnmanagedType.LPStr)] string label, byte[] buf, ulong buf_size, UnityEngine.Vector2 size, ImGuiInputTextFlags flags);
	[DllImport(ModEditorDLL)] public static extern bool InputTextMultilineCallback([MarshalAs(UnmanagedType.LPStr)] string label, byte[] buf, ulong buf_size, UnityEngine.Vector2 size, ImGuiInputTextFlags flags, [MarshalAs(UnmanagedType.FunctionPtr)] ImGuiInputTextCallback callback, IntPtr user_data);
	[DllImport(ModEditorDLL)] private static extern bool InputTextWithHint([MarshalAs(UnmanagedType.LPStr)] string label, [MarshalAs(UnmanagedType.LPStr)] string hint, byte[] buf, ulong buf_size, ImGuiInputTextFlags flags);
	#endregion

	#region Windows File Dialog

	/// <summary>
	/// Set by WindowsOpenFileDialog and read later by ImportFileDialogCallback, so it holds the
	/// import folder of the most recent dialog request.
	/// </summary>
	private static string folder = "";

	[DllImport(ModEditorDLL)] public static extern void OpenFileDialog(IntPtr owner, [MarshalAs(UnmanagedType.LPStr)] string filterList, string defaultPath, FileDialogueCallback callback);
	[DllImport(ModEditorDLL, CallingConvention = CallingConvention.Cdecl)] public static extern void GetReturn([MarshalAs(UnmanagedType.LPStr)] string path);

	/// <summary>
	/// Stores the import folder, attaches ImportFileDialogCallback to the static delegate, passes
	/// the active window handle and the path to the native dialog, then detaches the callback
	/// again. The folder must be set before the dialog starts because the callback reads it instead
	/// of taking it as an argument.
	/// </summary>
	public static void WindowsOpenFileDialog(string filterList, string defaultPath, string importFolder)
	{
		folder = importFolder;
		// Subscribing and unsubscribing around the call returns fileDialogueCallback to its
		// earlier value afterwards; while the call runs, the static field keeps the delegate
		// referenced.
		fileDialogueCallback += ImportFileDialogCallback;
		var windowHandle = GetWindowHandle();
		// Forward slashes become backslashes, e.g. "Mods/Assets/Textures" becomes
		// "Mods\Assets\Textures"; existing backslashes are left as they are.
		string correctedPath = defaultPath.Replace("/", "\\");
		OpenFileDialog(windowHandle, filterList, correctedPath, fileDialogueCallback);
		fileDialogueCallback -= ImportFileDialogCallback;
	}
	private static FileDialogueCallback fileDialogueCallback;
	/// <summary>
	/// Only NFDResult.Okay imports anything; every other result is ignored. The path is added to
	/// the current mod under the stored folder. If assets come back, the file browser window is
	/// focused when it exists, the last asset is selected and the folder is opened in the custom
	/// asset browser.
	/// </summary>
	public static void ImportFileDialogCallback(NFDResult result, string path)
	{
		if (result == NFDResult.Okay)
		{
			try
			{
				var assets = EditorSystem.Instance.CurrentMod.AddAsset(path, folder, true);
				// A null asset list ends the import quietly, with no selection change and no log
				// entry.
				if (assets == null)
					return;
				var selMan = EditorSystem.Instance.GetSelectionManager();
				if (selMan != null)
				{
					EditorSystem.Instance.GetWindow(typeof(FileBrowserWidget))?.SetWindowFocus();
					// Last() throws on an empty collection; that exception, like any other raised
					// in the try block, is caught below and only logged.
					selMan.SelectAsset(assets.Last());
					EditorSystem.Instance.ForceOpenCustomAssetBrowserFolder(folder);
				}
			}
			catch (Exception e)
			{
				// Only the exception message is logged; the stack trace and inner exceptions are
				// not.
				Debug.LogError($"Exception Importing: {e.Message}");
			}
		}
	}

	/// <summary>
	/// Win32 GetActiveWindow returns the active window attached to the calling thread's message
	/// queue, or zero when there is none, so the dialog owner depends on the thread that calls it.
	/// </summary>
	[DllImport("user32.dll")]
	private static extern IntPtr GetActiveWindow();

	public static IntPtr GetWindowHandle()
	{
		return GetActiveWindow();
	}

	#endregion

	#region Styles
	[DllImport(ModEditorDLL)] public static extern void SetStyle(ModEditorStyles style, float scale_factor = 1);
	[DllImport(ModEditorDLL)] public static extern void SetStyleAlpha(float alpha);


	#endregion

	#region Headers

	[DllImport(ModEditorDLL)] public static extern bool BeginCombo([MarshalAs(UnmanagedType.LPStr)] string label, [MarshalAs(UnmanagedType.LPStr)]string preview_value, ImGuiComboFlags flags = ImGuiComboFlags.None);
	[DllImport(ModEditorDLL)] public static extern void EndCombo();

	[DllImport(ModEditorDLL)] public static extern bool BeginNodeCombo([MarshalAs(UnmanagedType.LPStr)] string label, [MarshalAs(UnmanagedType.LPStr)] string preview_value, ImGuiComboFlags flags = ImGuiComboFlags.None);
	[DllImport(ModEditorDLL)] public static extern void EndNodeCombo();

	#endregion

	#region Font

	[DllImport(ModEditorDLL)] public static extern float GetFontSize();
	[DllImport(ModEditorDLL)] public static extern void SetWindowFontScale(float scale);
	[DllImport(ModEditorDLL)] public static extern void SetWindowFontDpiScale(float scale);

	#endregion
	#region Selectables
	/// <summary>
	/// The two Selectable overloads map to Selectable1 and Selectable2; only the ref form lets the
	/// callee update the caller's selected flag, and the other passes the flag by value.
	/// </summary>
	[DllImport(ModEditorDLL)] private static extern bool Selectable1([MarshalAs(UnmanagedType.LPStr)] string label, ref bool p_selected, ImGuiSelectableFlags flags = ImGuiSelectableFlags.None, UnityEngine.Vector2 size = new UnityEngine.Vector2());
	[DllImport(ModEditorDLL)] private static extern bool Selectable2([MarshalAs(UnmanagedType.LPStr)]string label, bool p_selected = false, ImGuiSelectableFlags flags = ImGuiSelectableFlags.None, UnityEngine.Vector2 size = new UnityEngine.Vector2());
	public static bool Selectable(string label, ref bool p_selected, ImGuiSelectableFlags flags = ImGuiSelectableFlags.None, UnityEngine.Vector2 size = new UnityEngine.Vector2()) { return Selectable1(label, ref p_selected, flags, size); }
	public static bool Selectable(string label, bool p_selected = false, ImGuiSelectableFlags flags = ImGuiSelectableFlags.None, UnityEngine.Vector2 size = new UnityEngine.Vector2()) { return Selectable2(label, p_selected, flags, size); }

	[DllImport(ModEditorDLL)] public static extern bool ItemPreview1([MarshalAs(UnmanagedType.LPStr)] string label, ref bool p_selected, bool draw_text = false, ImGuiSelectableFlags flags = ImGuiSelectableFlags.None, UnityEngine.Vector2 size = new UnityEngine.Vector2(), UnityEngine.Vector2 text_offset = new UnityEngine.Vector2());
	[DllImport(ModEditorDLL)] public static extern bool ItemPreview2([MarshalAs(UnmanagedType.LPStr)] string label, bool p_selected, bool draw_text = false, ImGuiSelectableFlags flags = ImGuiSelectableFlags.None, UnityEngine.Vector2 size = new UnityEngine.Vector2(), UnityEngine.Vector2 text_offset = new UnityEngine.Vector2());
	/// <summary>
	/// ItemPreview follows the same split as Selectable: ItemPreview1 takes the selection flag by
	/// ref and ItemPreview2 by value. draw_text defaults to false and both offsets default to zero.
	/// </summary>
	public static bool ItemPreview(string label, ref bool p_selected, bool draw_text = false, ImGuiSelectableFlags flags = ImGuiSelectableFlags.None, UnityEngine.Vector2 size = new UnityEngine.Vector2(), UnityEngine.Vector2 text_offset = new UnityEngine.Vector2()) { return ItemPreview1(label, ref p_selected, draw_text, flags, size, text_offset); }
	public static bool ItemPreview(string label, bool p_selected, bool draw_text = false, ImGuiSelectableFlags flags = ImGuiSelectableFlags.None, UnityEngine.Vector2 size = new UnityEngine.Vector2(), UnityEngine.Vector2 text_offset = new UnityEngine.Vector2()) { return ItemPreview2(label, p_selected, draw_text, flags, size, text_offset); }

	#endregion

	#region Colors
	/// <summary>
	/// UnityEngine.Color is passed by ref as four floats in r, g, b, a order, so the picker's edit
	/// lands directly in the caller's colour.
	/// </summary>
	[DllImport(ModEditorDLL)] public static extern bool ColorPicker4([MarshalAs(UnmanagedType.LPStr)] string label, ref UnityEngine.Color col, ImGuiColorEditFlags flags = ImGuiColorEditFlags.None);
	[DllImport(ModEditorDLL)] public static extern bool ColorEdit4([MarshalAs(UnmanagedType.LPStr)] string label, ref UnityEngine.Color col, ImGuiColorEditFlags flags = ImGuiColorEditFlags.None);
	#endregion

	#region Popups
	[DllImport(ModEditorDLL)] public static extern bool BeginPopup([MarshalAs(UnmanagedType.LPStr)] string str_id, ImGuiWindowFlags flags = ImGuiWindowFlags.None);
	[DllImport(ModEditorDLL, CallingConvention = CallingConvention.Cdecl)] public static extern bool BeginPopupModal([MarshalAs(UnmanagedType.LPStr)] string str_id, ref bool p_open, ImGuiWindowFlags flags = ImGuiWindowFlags.None);
	[DllImport(ModEditorDLL, CallingConvention = CallingConvention.Cdecl)] public static extern bool BeginPopupContextWindow([MarshalAs(UnmanagedType.LPStr)] string str_id, ImGuiMouseButton mouse_button = ImGuiMouseButton.Right, bool also_over_items = true);
	[DllImport(ModEditorDLL, CallingConvention = CallingConvention.Cdecl)] public static extern bool BeginPopupContextItem([MarshalAs(UnmanagedType.LPStr)] string str_id, ImGuiMouseButton mouse_button = ImGuiMouseButton.Right);
	[DllImport(ModEditorDLL, CallingConvention = CallingConvention.Cdecl)] public static extern void EndPopup();
	[DllImport(ModEditorDLL)] public static extern void OpenPopup([MarshalAs(UnmanagedType.LPStr)] string str_id);
	[DllImport(ModEditorDLL)] public static extern void CloseCurrentPopup();
	[DllImport(ModEditorDLL)] public static extern void ClosePopupToLevel(int remaining, bool restore_focus_to_window_under_popup);
	[DllImport(ModEditorDLL)] public static extern bool IsPopupOpen([MarshalAs(UnmanagedType.LPStr)] string str_id);

	/// <summary>
	/// Supplies a local open flag of true so callers need no variable; anything the native call
	/// writes back to that flag is discarded, and only the bool result reaches the caller.
	/// </summary>
	public static bool BeginPopupModal(string str_id, ImGuiWindowFlags flags = ImGuiWindowFlags.None)
	{
		var open = true;
		return ImGui.BeginPopupModal(str_id, ref open, flags); 
	}
	#endregion

	#region Flags
	[DllImport(ModEditorDLL)] public static extern void PushItemFlag(ImGuiItemFlags option, bool enabled);
	/// <summary>
	/// Colours for these drawing calls are Vector4 values, not UnityEngine.Color, so callers
	/// convert component by component (x = r, y = g, z = b, w = a).
	/// </summary>
	[DllImport(ModEditorDLL)] public static extern void DrawRect(UnityEngine.Vector2 min, UnityEngine.Vector2 max, UnityEngine.Vector4 col, float rounding = 0.0f, ImDrawCornerFlags rounding_corners = ImDrawCornerFlags.All, float thickness = 1.0f);
	[DllImport(ModEditorDLL)] public static extern void AddText(UnityEngine.Vector2 pos, UnityEngine.Vector4 col, string text_begin);

	[DllImport(ModEditorDLL)] public static extern void ProgressBar(float fraction, UnityEngine.Vector2 size_arg, [MarshalAs(UnmanagedType.LPStr)] string overlay);

	[DllImport(ModEditorDLL)] public static extern void DrawRectFilled(UnityEngine.Vector2 min, UnityEngine.Vector2 max, UnityEngine.Vector4 col, float rounding = 0.0f, ImDrawCornerFlags rounding_corners = ImDrawCornerFlags.All);
	
	[DllImport(ModEditorDLL)] public static extern void PopItemFlag();
	#endregion

	#region Scroll
	[DllImport(ModEditorDLL)] public static extern float GetScrollX();
	[DllImport(ModEditorDLL)] public static extern float GetScrollMaxX();
	[DllImport(ModEditorDLL)] public static extern void SetScrollX(float x);
	[DllImport(ModEditorDLL)] public static extern void SetScrollHereY(float center_y_ratio = 0.5f);
	[DllImport(ModEditorDLL)] public static extern float GetScrollY();
	[DllImport(ModEditorDLL)] public static extern float GetScrollMaxY();
	#endregion

	#region Misc
	/// <summary>
	/// SizeParamIndex = 1 tells the marshaller that length, the second parameter, is the number of
	/// Vector2 elements in points, so length must not exceed the array's actual size.
	/// </summary>
	[DllImport(ModEditorDLL)] public static extern void DrawLine(UnityEngine.Vector2 size, int length, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] UnityEngine.Vector2[] points);
	[DllImport(ModEditorDLL)] public static extern void DrawLineZ(UnityEngine.Vector2 size, int length, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] UnityEngine.Vector2[] points, UnityEngine.Vector4 color);
	/// <summary>
	/// The colour-key array size is read from colorKeysSize (parameter index 3) and the alpha-key
	/// array size from alphaKeysSize (index 4). Both counts are ref, so the callee can report new
	/// counts through them.
	/// </summary>
	[DllImport(ModEditorDLL)] public static extern bool InputGradient([MarshalAs(UnmanagedType.LPStr)] string label, ref UnityEngine.GradientMode mode, ImGuiGradientEditFlags flags, ref int colorKeysSize, ref int alphaKeysSize, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 3)] UnityEngine.GradientColorKey[] colorKeys, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 4)] UnityEngine.GradientAlphaKey[] alphaKeys);
	/// <summary>
	/// The marshalled length of curve comes from size, parameter index 5, which is also passed by
	/// ref so a changed key count can be reported back.
	/// </summary>
	[DllImport(ModEditorDLL)] public static extern bool InputCurve([MarshalAs(UnmanagedType.LPStr)] string label, UnityEngine.Vector4 col, ImGuiCurveEditFlags flags, ref UnityEngine.WrapMode preWrapMode, ref UnityEngine.WrapMode postWrapMode, ref int size, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 5)] OrderedKeyframe[] curve);
	/// <summary>
	/// The two curves take their lengths from size (index 7) and size2 (index 8); each wrap mode
	/// and count is passed by ref alongside its curve.
	/// </summary>
	[DllImport(ModEditorDLL)] public static extern bool InputCurve2([MarshalAs(UnmanagedType.LPStr)] string label, UnityEngine.Vector4 col, ImGuiCurveEditFlags flags, ref UnityEngine.WrapMode preWrapMode, ref UnityEngine.WrapMode postWrapMode, ref UnityEngine.WrapMode preWrapMode2, ref UnityEngine.WrapMode postWrapMode2, ref int size, ref int size2, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 7)] OrderedKeyframe[] curve, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 8)] OrderedKeyframe[] curve2);

	[DllImport(ModEditorDLL)] public static extern void CalcTextSize(string text, out UnityEngine.Vector2 size);
	/// <summary>
	/// Wraps the out export in the same zero-then-fill pattern; TextCentered relies on its x
	/// component.
	/// </summary>
	public static UnityEngine.Vector2 CalcTextSize(string text) { UnityEngine.Vector2 outV = UnityEngine.Vector2.zero; ImGui.CalcTextSize(text, out outV); return outV; }
	/// <summary>
	/// TextParse calls this with both sameLine flags set so links flow inline with the surrounding
	/// text; the bool result is returned directly.
	/// </summary>
	[DllImport(ModEditorDLL)] public static extern bool TextURL(string text, string url, bool sameLineBefore, bool sameLineAfter, bool openFromDLL);
	#endregion

	#region Extentions
	/// <summary>
	/// When the item is disabled this pushes the disabled item flag and halves the current alpha,
	/// e.g. 1.0 becomes 0.5 and 0.8 becomes 0.4; when enabled it pushes nothing.
	/// </summary>
	public static void StartButtonStatus(bool enabled) { if (!enabled) { ImGui.PushItemFlag(ImGuiItemFlags.Disabled , true); ImGui.PushStyleVar(ImGuiStyleVar.Alpha, ImGui.GetStyleFloat(ImGuiStyleVar.Alpha) * 0.5f); } }
	/// <summary>
	/// Must be called with the same enabled value as the matching StartButtonStatus. A mismatch
	/// pops a flag and a style var that were never pushed, or leaves both pushed.
	/// </summary>
	public static void EndButtonStatus(bool enabled) { if (!enabled) { ImGui.PopItemFlag(); ImGui.PopStyleVar(); } }

	[DllImport(ModEditorDLL)] public static extern void SetItemAllowOverlap();
	[DllImport(ModEditorDLL)] public static extern void NewLine();
	[DllImport(ModEditorDLL)] public static extern void ItemSize(UnityEngine.Vector2 size, float text_baseline_y = -1f);
	[DllImport(ModEditorDLL)] public static extern float GetStyleFloat(ImGuiStyleVar var);
	[DllImport(ModEditorDLL)] public static extern UnityEngine.Vector2 GetStyleVec2(ImGuiStyleVar var, out UnityEngine.Vector2 val);
	/// <summary>
	/// Returns the value written to the out parameter; the export's own return value is ignored by
	/// this wrapper.
	/// </summary>
	public static UnityEngine.Vector2 GetStyleVec2(ImGuiStyleVar var) { UnityEngine.Vector2 outV = UnityEngine.Vector2.zero; ImGui.GetStyleVec2(var, out outV); return outV; }
	[DllImport(ModEditorDLL)] public static extern void GetItemRectMax(out UnityEngine.Vector2 val);
	[DllImport(ModEditorDLL)] public static extern void GetItemRectMin(out UnityEngine.Vector2 val);
	public static UnityEngine.Vector2 GetItemRectMax() { UnityEngine.Vector2 outV = UnityEngine.Vector2.zero; ImGui.GetItemRectMax(out outV); return outV; }
	public static UnityEngine.Vector2 GetItemRectMin() { UnityEngine.Vector2 outV = UnityEngine.Vector2.zero; ImGui.GetItemRectMin(out outV); return outV; }
	[DllImport(ModEditorDLL)] public static extern IntPtr GetRenderEventFunc();
	#endregion

	#region Docking
	[DllImport(ModEditorDLL)] public static extern void SetNextWindowDockID(uint id, ImGuiCond cond = ImGuiCond.None);
	#endregion

	#region Varg
	/// <summary>
	/// Takes a pointer to the packed argument block that MarshalVaArgs builds, not a managed
	/// argument list.
	/// </summary>
	[DllImport(ModEditorDLL, CallingConvention = CallingConvention.Cdecl)] private static extern void TextV(string fmt, IntPtr args);

	/// <summary>
	/// Formats through the private TextV export. isUnicode selects how string arguments are
	/// converted: null picks the platform default, true UTF-16 and false ANSI. Non-string arguments
	/// are copied as raw structures.
	/// </summary>
	public static void TextV(string fmt, bool? isUnicode, params object[] args)
	{
		MarshalVaArgs((vaList) => { ImGui.TextV(fmt, vaList); }, isUnicode, args);
	}

	/// <summary>
	/// Rounds a type's unmanaged size up to a multiple of the pointer size so every argument starts
	/// in its own pointer-aligned slot. The bit mask only works because IntPtr.Size is a power of
	/// two.
	/// </summary>
	private static int IntSizeOf(Type t)
	{
		var res = Marshal.SizeOf(t);
		var ps = Math.Abs(IntPtr.Size);
		// On a 64-bit process ps = 8: an int of size 4 gives (4 + 7) & ~7 = 8, and a double of
		// size 8 stays 8. On 32-bit, ps = 4 and an int stays 4.
		var r = (res + ps - 1) & ~(ps - 1); // comprehensive of Memory-Alignment, based upon IntPtr.Size
		return r;
	}

	/// <summary>
	/// Packs args into one unmanaged block, each argument in a pointer-aligned slot, hands the
	/// block to action, then frees everything it allocated. Strings are copied to separate
	/// unmanaged buffers and only their pointers are placed in the block. A null argument throws at
	/// GetType in the first loop, before any memory is allocated.
	/// </summary>
	public static void MarshalVaArgs(Action<IntPtr> action, bool? isUnicode, params object[] args)
	{
		var sizeList = new int[args.Length];
		for (var i = 0; i < args.Length; ++i)
		{
			// A string takes one pointer-sized slot because the block holds a pointer to the
			// copied text, not the text itself.
			sizeList[i] = args[i] is string ? //PtrToStringAnsi
					(IntPtr.Size) : IntSizeOf(args[i].GetType());
		}
		var strList = new List<IntPtr>();


		int offset = 0;
		// The block size is the sum of all slots, e.g. one string and one int on 64-bit need 8 + 8
		// = 16 bytes. The block goes first into strList so the final loop frees it along with the
		// string buffers.
		IntPtr arrayPter = Marshal.AllocHGlobal(sizeList.Sum());
		strList.Add(arrayPter);

		for (var i = 0; i < args.Length; ++i)
		{
			if (args[i] is string)
			{
				string strPtr = (string)args[i];
				IntPtr buf;
				// null picks StringToHGlobalAuto, the platform default encoding; true picks
				// UTF-16; false picks ANSI. The format string passed to TextV is marshalled
				// separately and is not affected by this choice.
				if (isUnicode.HasValue == false)
					buf = Marshal.StringToHGlobalAuto(strPtr);
				else if (isUnicode.Value)
					buf = Marshal.StringToHGlobalUni(strPtr);
				else
					buf = Marshal.StringToHGlobalAnsi(strPtr);

				strList.Add(buf);

				Marshal.WriteIntPtr(arrayPter, offset, buf);

				offset += sizeList[i];

			}
			else
			{

				// fDeleteOld is false because the block is freshly allocated and holds no earlier
				// structure that would need releasing.
				Marshal.StructureToPtr(args[i], (IntPtr)(arrayPter + offset), false);


				offset += sizeList[i];
			}
		}

		// Every pointer in the block is valid only while action runs; nothing may keep the block
		// or its string pointers after the call returns.
		action(arrayPter);


		// Frees the block and every string buffer in strList; the same memory must not be freed
		// again elsewhere.
		foreach (var pter in strList)
		{
			Marshal.FreeHGlobal(pter);
		}
	}
	#endregion
	#region MousePosition
	[DllImport(ModEditorDLL, CallingConvention = CallingConvention.Cdecl)] public static extern void GetMousePos(out UnityEngine.Vector2 pos);
	[DllImport(ModEditorDLL, CallingConvention = CallingConvention.Cdecl)] public static extern void GetMousePos_Graph(out UnityEngine.Vector2 pos);
	/// <summary>
	/// Both mouse wrappers use the zero-then-fill pattern; GetMousePos_Graph calls its own export,
	/// so the two can return different coordinates.
	/// </summary>
	public static UnityEngine.Vector2 GetMousePos() { UnityEngine.Vector2 outV = UnityEngine.Vector2.zero; GetMousePos(out outV); return outV; }
	public static UnityEngine.Vector2 GetMousePos_Graph() { UnityEngine.Vector2 outV = UnityEngine.Vector2.zero; GetMousePos_Graph(out outV); return outV; }
	[DllImport(ModEditorDLL, CallingConvention = CallingConvention.Cdecl)] public static extern bool IsMouseHoveringRect(UnityEngine.Vector2 min, UnityEngine.Vector2 max, bool clip = true);  // Test if mouse cursor is hovering given rectangle, NB- rectangle is clipped by our current clip setting, NB- expand max by +1

	#endregion
	[DllImport(ModEditorDLL)] public static extern bool IsItemVisible();  // Is the last item visible? (items may be out of sight because of clipping/scrolling)
	#region Horizontal&Vertical&Spring
	/// <summary>
	/// Horizontal and vertical layouts come in an int-ID form and a string-ID form (the C suffix);
	/// each Begin call needs the matching EndHorizontal or EndVertical.
	/// </summary>
	[DllImport(ModEditorDLL)] public static extern void BeginHorizontal(int id, UnityEngine.Vector2 size, float align = -1f);
	[DllImport(ModEditorDLL)] public static extern void BeginHorizontalC(string str_id, UnityEngine.Vector2 size, float align = -1f);
	[DllImport(ModEditorDLL)] public static extern void EndHorizontal();
	[DllImport(ModEditorDLL)] public static extern void BeginVertical(int id, UnityEngine.Vector2 size, float align = -1f);
	[DllImport(ModEditorDLL)] public static extern void BeginVerticalC(string str_id, UnityEngine.Vector2 size, float align = -1f);
	[DllImport(ModEditorDLL)] public static extern void EndVertical();
	[DllImport(ModEditorDLL)] public static extern void Spring(float weight = 1f, float spacing = -1f);

	/// <summary>
	/// These overloads pass a zero size and an align of -1, the same values as the defaults on the
	/// full declarations.
	/// </summary>
	public static void BeginHorizontal(int id) { BeginHorizontal(id, UnityEngine.Vector2.zero, -1); }
	public static void BeginHorizontalC(string str_id) { BeginHorizontalC(str_id, UnityEngine.Vector2.zero, -1); }
	public static void BeginVertical(int id) { BeginVertical(id, UnityEngine.Vector2.zero, -1); }
	public static void BeginVerticalC(string str_id) { BeginVerticalC(str_id, UnityEngine.Vector2.zero, -1); }
	#endregion
	#region Tooltip
	[DllImport(ModEditorDLL)] public static extern void BeginTooltip();
	[DllImport(ModEditorDLL)] public static extern void PushTextWrapPos(float wrap_local_pos_x = 0f);
	[DllImport(ModEditorDLL)] public static extern void PopTextWrapPos();
	[DllImport(ModEditorDLL)] public static extern void EndTooltip();
	#endregion

	#region ListClipper
	/// <summary>
	/// The clipper struct is passed by ref, so its state lives in the caller's variable; the same
	/// variable has to go to ListClipperBegin, every ListClipperStep and ListClipperEnd.
	/// </summary>
	[DllImport(ModEditorDLL)] public static extern void ListClipperBegin(ref ImGuiListClipper clipper, int items_count, float items_height = -1);
	[DllImport(ModEditorDLL)] public static extern void ListClipperEnd(ref ImGuiListClipper clipper);
	[DllImport(ModEditorDLL)] public static extern bool ListClipperStep(ref ImGuiListClipper clipper);

	#endregion

	#region Extensions
	/// <summary>
	/// Draws a disabled glyph and, while it is hovered, a tooltip whose wrap width scales with the
	/// font size, e.g. a 13-pixel font gives 13 * 35 = 455. Each push and begin here is paired with
	/// its pop and end inside the hover branch.
	/// </summary>
	public static void HelpMarker(string desc)
	{
		ImGui.TextDisabled("\uF059");
		if (ImGui.IsItemHovered())
		{
			ImGui.BeginTooltip();
			ImGui.PushTextWrapPos(ImGui.GetFontSize() * 35f);
			ImGui.TextUnformatted(desc);
			ImGui.PopTextWrapPos();
			ImGui.EndTooltip();
		}
	}

	#endregion

	#region Text Editor
	[DllImport(ModEditorDLL)] public static extern void EditorSetID(int i);
	[DllImport(ModEditorDLL)] public static extern void EditorSetup();
	[DllImport(ModEditorDLL)] public static extern void EditorGetCursorPosition(out int line, out int column);
	[DllImport(ModEditorDLL)] public static extern void EditorSetText(string t);
	[DllImport(ModEditorDLL)] public static extern void EditorSetTextId(string t, int id);
	[DllImport(ModEditorDLL)] public static extern bool EditorIsReadOnly();
	[DllImport(ModEditorDLL)] public static extern void EditorSetReadOnly(bool ro);
	[DllImport(ModEditorDLL)] public static extern bool EditorCanUndo();
	[DllImport(ModEditorDLL)] public static extern void EditorUndo();
	[DllImport(ModEditorDLL)] public static extern bool EditorCanRedo();
	[DllImport(ModEditorDLL)] public static extern void EditorRedo();
	[DllImport(ModEditorDLL)] public static extern bool EditorHasSelection();
	[DllImport(ModEditorDLL)] public static extern void EditorCopy();
	[DllImport(ModEditorDLL)] public static extern void EditorCut();
	[DllImport(ModEditorDLL)] public static extern void EditorDelete();
	[DllImport(ModEditorDLL)] public static extern void EditorPaste();
	[DllImport(ModEditorDLL)] public static extern void EditorSelectAll();
	[DllImport(ModEditorDLL)] public static extern void EditorSetDarkPalette();
	[DllImport(ModEditorDLL)] public static extern void EditorSetVSPalette();
	[DllImport(ModEditorDLL)] public static extern void EditorSetLightPalette();
	[DllImport(ModEditorDLL)] public static extern void EditorSetRetroBluePalette();
	[DllImport(ModEditorDLL)] public static extern bool EditorClipBoardEmpty();
	[DllImport(ModEditorDLL)] public static extern int EditorGetTotallines();
	[DllImport(ModEditorDLL)] public static extern bool EditorIsOverwrite();
	/// <summary>
	/// The returned string is marshalled from an ANSI char pointer; CharSet.Ansi sets how the
	/// marshaller reads it.
	/// </summary>
	[DllImport(ModEditorDLL, CharSet = CharSet.Ansi)] public static extern string EditorGetText();
	[DllImport(ModEditorDLL)] public static extern void EditorRender(string t);
	[DllImport(ModEditorDLL)] public static extern bool EditorIsTextChanged();
	[DllImport(ModEditorDLL)] public static extern void InsertErrorMarker(int line, string text);
	[DllImport(ModEditorDLL)] public static extern void ClearErrorMarkers();
	#endregion

	#region Additional
	[DllImport(ModEditorDLL)] public static extern void SetNextItemWidth(float width);
	[DllImport(ModEditorDLL)] public static extern void SetupCurve();

	/// <summary>
	/// Ini file names are passed as ANSI strings, so paths with characters outside the current code
	/// page do not round-trip.
	/// </summary>
	[DllImport(ModEditorDLL)] public static extern void LoadIniSettingsFromDisk([MarshalAs(UnmanagedType.LPStr)] string filename);
	[DllImport(ModEditorDLL)] public static extern void SaveIniSettingsToDisk([MarshalAs(UnmanagedType.LPStr)] string filename);
	[DllImport(ModEditorDLL)] public static extern bool SettingsLoaded();
	[DllImport(ModEditorDLL)] public static extern void SetIniFilePath([MarshalAs(UnmanagedType.LPStr)] string filename);
	[DllImport(ModEditorDLL)] public static extern bool WantSaveIniSettings();
	[DllImport(ModEditorDLL)] public static extern void SetWantSaveIniSettings(bool state);

	[DllImport(ModEditorDLL)] private static extern void SetWindowFocus();
	[DllImport(ModEditorDLL)] private static extern void SetNamedWindowFocus([MarshalAs(UnmanagedType.LPStr)] string name);
	/// <summary>
	/// An empty name focuses through the parameterless export; any other name, null included, goes
	/// to SetNamedWindowFocus.
	/// </summary>
	public static void SetWindowFocus(string name = "")
	{
		if (name == "")
		{
			SetWindowFocus();
			return;
		}
		SetNamedWindowFocus(name);
	}
	#endregion

	/// <summary>
	/// Every PushStyleColor and PushStyleVar needs a matching pop; the count parameters let one
	/// call pop several entries, e.g. PopStyleVar(2) after two pushes.
	/// </summary>
	[DllImport(ModEditorDLL)] public static extern void PushStyleColor(ImGuiCol idx, UnityEngine.Vector4 col);
	[DllImport(ModEditorDLL)] public static extern void PopStyleColor(int count = 1);
	[DllImport(ModEditorDLL)] public static extern void PushStyleVar(ImGuiStyleVar var, float val);
	[DllImport(ModEditorDLL)] public static extern void PushStyleVarVec2(ImGuiStyleVar var, UnityEngine.Vector2 val);
	[DllImport(ModEditorDLL)] public static extern void PopStyleVar(int count = 1);
	/// <summary>
	/// Returns the style colour by value as a UnityEngine.Color, four floats r, g, b, a, while
	/// PushStyleColor takes a Vector4.
	/// </summary>
	[DllImport(ModEditorDLL)] public static extern UnityEngine.Color GetStyleColorVec4(ImGuiCol idx);
	[DllImport(ModEditorDLL)] public static extern void Dummy(UnityEngine.Vector2 size);
	[DllImport(ModEditorDLL)] public static extern void Spacing();
	#endregion
	
}
