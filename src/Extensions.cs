/*
 * Static extension methods for Unity objects and binary streams. GameObject helpers set layers,
 * find children by name, and get or add components by index, optionally leaving them disabled.
 * Others copy component properties through reflection and call a named method on every
 * MonoBehaviour below an object, using the shared monoList buffer. Value helpers apply
 * ModActionOperation arithmetic and compare curves and gradients exactly. Most of the file pairs
 * BinaryWriter Write methods with BinaryReader Read methods that must consume the same fields in
 * the same order. Length-prefixed readers call EnsureElementsAvailable before allocating, and
 * object references travel as a flag plus a guid string.
 */
using ModSystem;
using ModSystem.Logic;
using Rewired.ComponentControls.Effects;
using Steamworks;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;
using Vector2Parameter = UnityEngine.Rendering.PostProcessing.Vector2Parameter;

public static class Extensions
{
    /// <summary>
    /// Puts the object on the layer; with includeChildren, every object below it too.
    /// </summary>
    public static void SetLayer(this GameObject gameObject, int layer, bool includeChildren = false)
    {
        gameObject.layer = layer;
        if (includeChildren)
        {
            // Iterating a Transform yields only its direct children, including inactive ones.
            // Depth comes from the recursive call, which passes true so each descendant also walks
            // its own children.
            foreach (Transform child in gameObject.transform)
            {
                child.gameObject.SetLayer(layer, true);
            }
        }
    }

    public static string FilterProfanityInString(this string text)
    {
        return text;
    }

    /// <summary>
    /// Returns true only when the EventSystem's selected object carries a UnityEngine.UI.InputField
    /// that currently has focus. A null EventSystem, no selection, a selection without that
    /// component, or a selected but unfocused field all give false.
    /// </summary>
    public static bool IsUsingAnInputField(this EventSystem eventSystem)
    {
        if (eventSystem != null)
        {
            if (eventSystem.currentSelectedGameObject != null)
            {
                eventSystem.currentSelectedGameObject.TryGetComponent(out InputField inputField);
                if (inputField != null)
                {
                    return inputField.isFocused;

                }
            }
        }
        return false;
    }

    public static void SetTextColor(this TMPro.TextMeshProUGUI textMesh, Color32 color)
    {

        TMPro.TMP_TextInfo textInfo = textMesh.textInfo;

        Color32[] newVertexColors;

        for (int i = 0; i < textInfo.characterCount; i++)
        {
            var charInfo = textInfo.characterInfo[i];
            // Characters rendered with different materials live in different meshInfo entries, so
            // the colour array is looked up per character rather than once for the whole text.
            int meshIndex = charInfo.materialReferenceIndex;

            newVertexColors = textInfo.meshInfo[meshIndex].colors32;

            int vertexIndex = textInfo.characterInfo[i].vertexIndex;

            // Invisible characters such as spaces have no quad of their own, so only visible ones
            // are written. Each visible quad occupies four consecutive vertices starting at
            // vertexIndex, e.g. vertexIndex 8 covers 8, 9, 10 and 11.
            if (textInfo.characterInfo[i].isVisible)
            {
                newVertexColors[vertexIndex] = color;
                newVertexColors[vertexIndex + 1] = color;
                newVertexColors[vertexIndex + 2] = color;
                newVertexColors[vertexIndex + 3] = color;

                // Pushes the colour arrays to the rendered meshes. It runs after each visible
                // character, so after the loop every recoloured quad has been uploaded.
                textMesh.UpdateVertexData(TMPro.TMP_VertexDataUpdateFlags.Colors32);
            }
        }

    }

    /// <summary>
    /// Applies a ModActionOperation component-wise: Set replaces, Add and Subtract use vector
    /// arithmetic, and Multiply scales each axis by the matching axis of value. Any enum value not
    /// handled in the switch returns vec3 unchanged.
    /// </summary>
    public static Vector3 PerformOperation(this Vector3 vec3, Vector3 value, ModActionOperation operation)
    {
        switch (operation)
        {
            case ModActionOperation.Set:
                return value;
            case ModActionOperation.Add:
                return vec3 + value;
            case ModActionOperation.Subtract:
                return vec3 - value;
            case ModActionOperation.Multiply:
                return Vector3.Scale(vec3, value);
            case ModActionOperation.Divide:
                // Division is done as multiplication by the per-axis reciprocal. For example, vec3
                // (6, 4, 2) divided by value (2, 2, 4) scales by (0.5, 0.5, 0.25) and gives (3, 2,
                // 0.5).
                Vector3 scale;
                scale.x = 1 / value.x;
                scale.y = 1 / value.y;
                scale.z = 1 / value.z;
                return Vector3.Scale(vec3, scale);
        }

        return vec3;
    }
    /// <summary>
    /// Integer counterpart of the Vector3 overload, with the same set of cases and the same
    /// fallback of returning the input for unhandled operations.
    /// </summary>
    public static int PerformOperation(this int i, int value, ModActionOperation operation)
    {
        switch (operation)
        {
            case ModActionOperation.Set:
                return value;
            case ModActionOperation.Add:
                return i + value;
            case ModActionOperation.Subtract:
                return i - value;
            case ModActionOperation.Multiply:
                return i * value;
            case ModActionOperation.Divide:
                // Divides in float and casts back, which truncates toward zero: 7 / 2 gives 3.5
                // then 3, and -7 / 2 gives -3.5 then -3. A zero divisor leaves i unchanged instead
                // of throwing.
                return value != 0 ? (int)(i / (float)value) : i;
        }

        return i;
    }
    //from https://docs.unity3d.com/ScriptReference/System.Random.Next.html
    //to add support for a minimum value
    public static float NextFloat(this System.Random rand, float min, float max)
    {
        // NextDouble lies in [0, 1), so the result lies in [min, max). With min 2 and max 5, a
        // draw of 0.5 gives 0.5 * 3 + 2 = 3.5. If min exceeds max, the same formula maps into
        // (max, min].
        return ((float)rand.NextDouble() * (max - min)) + min;
    }

    /// <summary>
    /// Copies every public instance property declared directly on original's runtime type from
    /// original onto tar; inherited properties are skipped because of DeclaredOnly. tar must be
    /// that runtime type or a subclass, and each such property needs both a getter and a setter,
    /// otherwise reflection throws and the copy stops partway.
    /// </summary>
    public static void PasteComponentValuesTo<T>(this Component tar, T original) where T : Component
    {
        var type = original.GetType();
        var pros = type.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Default | BindingFlags.DeclaredOnly);
        foreach (var pro in pros)
        {
            pro.SetValue(tar, pro.GetValue(original));
        }
    }
    /// <summary>
    /// Adds a new component of original's runtime type to g through ModEditorComponentAdderRemover,
    /// then copies property values onto it the same way PasteComponentValuesTo does. If the add
    /// yields nothing, it logs an error and returns null.
    /// </summary>
    public static T CopyComponentTo<T>(this GameObject g, T original) where T : Component
    {
        var type = original.GetType();
        Component copy = ModEditorComponentAdderRemover.AddComponentToGameObject(g, type);
        if (copy != null)
        {
            // For ModBehaviour subclasses, PummelMod.CallSetup runs on the fresh component before
            // any property values are pasted, so the copied values are written after that call.
            if (copy.GetType().IsSubclassOf(typeof(ModBehaviour)))
            {
                PummelMod.CallSetup(copy);
            }
            var pros = type.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Default | BindingFlags.DeclaredOnly);
            foreach (var pro in pros)
            {
                // The property named guid is skipped, so the copy keeps the value it already has
                // instead of taking the original's.
                if (pro.Name == "guid") continue;
                pro.SetValue(copy, pro.GetValue(original));
            }
        }
        else
        {
            Debug.LogError("Copied Component as null");
        }
        return copy as T;
    }

    /// <summary>
    /// Returns a new array one element shorter, with the source's element type; the source array is
    /// not modified, so callers must keep the returned array. index must lie in 0..Length-1 and the
    /// array must not be empty, otherwise Array.CreateInstance or Array.Copy throws.
    /// </summary>
    public static Array DeleteElement(this Array array, int index, Type type)
    {
        Array arrayCopy;

        Type elemType = array.GetType().GetElementType();

        if (elemType == type)
        {
            arrayCopy = Array.CreateInstance(type, array.Length - 1);
        }
        else
        {
            arrayCopy = Array.CreateInstance(elemType, array.Length - 1);

        }
        // Two copies close the gap. For [a, b, c, d] with index 1, the first copies a, and the
        // second copies the 4 - 1 - 1 = 2 elements c and d into slots 1 and 2, giving [a, c, d].
        Array.Copy(array, 0, arrayCopy, 0, index);
        Array.Copy(array, index + 1, arrayCopy, index, array.Length - 1 - index);

        array = arrayCopy;
        return array;
    }

    /// <summary>
    /// Returns a new array one element longer, with the source's element type and the old elements
    /// in the same slots. The extra last slot holds the element type's default, null for references
    /// and zero for numbers, so [a, b] becomes [a, b, null].
    /// </summary>
    public static Array AddElement(this Array array, Type type)
    {

        Array arrayCopy;

        Type elemType = array.GetType().GetElementType();
        if (elemType == type)
        {
            arrayCopy = Array.CreateInstance(type, array.Length + 1);
        }
        else
        {
            arrayCopy = Array.CreateInstance(elemType, array.Length + 1);
        }
        Array.Copy(array, arrayCopy, array.Length);

        array = arrayCopy;

        return array;
    }

    /// <summary>
    /// Exchanges two slots through boxed GetValue and SetValue, so it works on any array type;
    /// equal indices leave the array unchanged.
    /// </summary>
    public static void Swap(this Array array, int source, int dest)
    {
        object tempVal = array.GetValue(dest);
        array.SetValue(array.GetValue(source), dest);
        array.SetValue(tempVal, source);
    }

    public static Transform FindObject(this Transform parent, string name)
    {
        // GetComponentsInChildren with true includes parent itself and inactive descendants, so
        // parent can be the match. The first transform with an exact, case-sensitive name match is
        // returned, or null when none matches.
        var allChildren = parent.GetComponentsInChildren<Transform>(true);

        for (int i = 0; i < allChildren.Length; i++)
        {
            if (allChildren[i].name == name)
            {
                return allChildren[i];
            }
        }
        return null;
    }

    public static bool EqualsKeyframe(this Keyframe a, Keyframe b)
    {
        // Exact field-by-field equality with floats compared by ==, so values that differ only by
        // rounding count as different.
        return a.time == b.time &&
               a.value == b.value &&
         a.inTangent == b.inTangent &&
         a.outTangent == b.outTangent &&
         a.inWeight == b.inWeight &&
         a.outWeight == b.outWeight &&
         a.tangentMode == b.tangentMode &&
         a.weightedMode == b.weightedMode;
    }

    public static bool EqualsGradientColorKey(this GradientColorKey a, GradientColorKey b)
    {
        // Time and each colour channel are compared exactly, one float at a time.
        return a.time == b.time &&
         a.color.r == b.color.r &&
         a.color.g == b.color.g &&
         a.color.b == b.color.b &&
         a.color.a == b.color.a;
    }

    public static bool EqualsGradientAlphaKey(this GradientAlphaKey a, GradientAlphaKey b)
    {
        return a.time == b.time &&
         a.alpha == b.alpha;
    }

    public static bool EqualsGradient(this Gradient a, Gradient b)
    {

        // Gradients are equal only when b is not null, the modes match, and both key arrays have
        // equal lengths and pairwise equal keys. Keys are compared by position, so the same keys
        // in a different order are unequal.
        if (b != null && a.mode == b.mode
            && a.colorKeys.Length == b.colorKeys.Length
            && a.alphaKeys.Length == b.alphaKeys.Length)
        {

            for (int i = 0; i < a.colorKeys.Length; i++)
            {
                if (!a.colorKeys[i].EqualsGradientColorKey(b.colorKeys[i]))
                {
                    return false;
                }
            }

            for (int i = 0; i < a.alphaKeys.Length; i++)
            {
                if (!a.alphaKeys[i].EqualsGradientAlphaKey(b.alphaKeys[i]))
                {
                    return false;
                }
            }
            return true;
        }
        return false;
    }

    public static bool EqualsAnimationCurve(this AnimationCurve a, AnimationCurve b)
    {
        // Curves match when b is not null, the key counts and both wrap modes agree, and each
        // keyframe equals its counterpart at the same index under EqualsKeyframe.
        if (b != null && a.length == b.length
    && a.preWrapMode == b.preWrapMode
    && a.postWrapMode == b.postWrapMode)
        {
            for (int i = 0; i < a.keys.Length; i++)
            {
                if (!a[i].EqualsKeyframe(b[i]))
                {
                    return false;
                }
            }
            return true;
        }
        return false;
    }

    public static bool EqualsCurve(this ParticleSystem.MinMaxCurve a, ParticleSystem.MinMaxCurve b)
    {
        // Every scalar field must match exactly. Each of the three curves must be either null on
        // both sides or present on both and equal under EqualsAnimationCurve, so a null curve
        // against an empty one counts as different.
        if (a.mode == b.mode &&
    a.constant == b.constant &&
    a.constantMin == b.constantMin &&
    a.constantMax == b.constantMax &&
    a.curveMultiplier == b.curveMultiplier &&
    ((a.curve == null && b.curve == null) || ((a.curve != null && b.curve != null) && a.curve.EqualsAnimationCurve(b.curve))) &&
    ((a.curveMin == null && b.curveMin == null) || ((a.curveMin != null && b.curveMin != null) && a.curveMin.EqualsAnimationCurve(b.curveMin))) &&
    ((a.curveMax == null && b.curveMax == null) || ((a.curveMax != null && b.curveMax != null) && a.curveMax.EqualsAnimationCurve(b.curveMax))))
        {
            return true;
        }
        return false;
    }


    public static bool EqualsGradient(this ParticleSystem.MinMaxGradient a, ParticleSystem.MinMaxGradient b)
    {
        // Follows the MinMaxCurve comparison: mode and both colours must match, and each gradient
        // must be null on both sides or present on both and equal under the Gradient overload.
        if (a.mode == b.mode &&
    a.colorMin == b.colorMin &&
    a.colorMax == b.colorMax &&
    ((a.gradientMin == null && b.gradientMin == null) || (a.gradientMin != null && b.gradientMin != null && a.gradientMin.EqualsGradient(b.gradientMin))) &&
    ((a.gradientMax == null && b.gradientMax == null) || (a.gradientMax != null && b.gradientMax != null && a.gradientMax.EqualsGradient(b.gradientMax))))
        {
            return true;
        }
        return false;
    }


    /// <summary>
    /// Static buffer shared by every BroadcastMessageExt call, which clears and refills it instead
    /// of allocating a new list each time.
    /// </summary>
    static List<MonoBehaviour> monoList = new List<MonoBehaviour>();
    /// <summary>
    /// In place of broadcast message, called Invoke on every child component
    /// </summary>
    /// <param name="gameObject"></param>
    /// <param name="methodName"></param>
    /// <param name="parameters"></param>
    /// <param name="options"></param>
    public static void BroadcastMessageExt(this GameObject gameObject, string methodName, object[] parameters = null, SendMessageOptions options = SendMessageOptions.DontRequireReceiver)
    {
        // Clearing first drops the previous call's results. GetComponentsInChildren then fills the
        // list with every MonoBehaviour on the object and its descendants, inactive ones included
        // because of the true argument.
        monoList.Clear();
        gameObject.GetComponentsInChildren(true, monoList);
        for (int i = 0; i < monoList.Count; i++)
        {
            try
            {
                // Invokes with the supplied parameters, and a missing method
                // raises a NullReferenceException that the catch below swallows.
                monoList[i].GetType().GetMethod(methodName, BindingFlags.IgnoreCase | BindingFlags.InvokeMethod | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).Invoke(monoList[i], parameters);
            }
            catch (TargetInvocationException e)
            {
                // An exception thrown inside the invoked method arrives wrapped in
                // TargetInvocationException. Logging InnerException shows the real error, and the
                // loop goes on to the next component.
                Debug.LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {

                //BroadcastMessage supress this error so make it available for disabling with use of option
                if(options == SendMessageOptions.RequireReceiver) {
                    // Any other exception, including the missing-method case, is logged only under
                    // RequireReceiver and only for this component. The loop continues either way,
                    // so one component lacking the method does not stop the broadcast.
                    Debug.LogError(string.Format("SendMessage {0} has no receiver!", methodName));
                }

            }
        }
    }

    public static void InvokeAllChildren(this GameObject value, string methodName, bool includeInactive = true)
    {
        // Calls MonoBehaviour.Invoke with zero delay on each MonoBehaviour in the object and its
        // descendants, including inactive ones by default. No arguments can be passed this way.
        var children = value.GetComponentsInChildren<MonoBehaviour>(includeInactive);
        foreach (var child in children)
        {
            child.Invoke(methodName, 0);
        }
    }

    public static T GetOrAddComponent<T>(this GameObject gameObject, int index = 0) where T : Component
    {
        // index picks among the components of type T in GetComponents order. When it is past the
        // end or that slot is null, exactly one new component is added and returned: with two
        // existing and index 5, a third component is added. A failed add is logged and returns
        // null.
        T[] targetComponents = gameObject.GetComponents<T>();
        if (targetComponents != null && index < targetComponents.Length && targetComponents[index] != null)
        {
            return targetComponents[index];
        }
        else
        {
            T component = null;
            try
            {
                component = gameObject.AddComponent<T>();
            }
            catch (Exception e)
            {
                Debug.LogError("Error Adding Component: " + typeof(T).ToString() + " - " + e.Message);
            }
            return component;
        }
    }

    public static T GetOrAddBehaviour<T>(this GameObject gameObject, int index = 0, bool disabled = false) where T : Behaviour
    {
        // With disabled true, the object is deactivated before the lookup and add, so a newly
        // added behaviour gets no Awake or OnEnable while still enabled. It is then disabled and
        // the object's previous active state restored; Awake runs when the object is next active,
        // and OnEnable waits until the behaviour is enabled.
        var prevActiveState = gameObject.activeSelf;
        if (disabled)
        {
            gameObject.SetActive(false);
        }
        T[] targetComponents = gameObject.GetComponents<T>();
        T component = null;



        if (targetComponents != null && index < targetComponents.Length && targetComponents[index] != null)
        {
            component = targetComponents[index];
        }
        else
        {
            // Only NullReferenceException is caught here; other exceptions from AddComponent
            // propagate to the caller.
            try
            {
                component = gameObject.AddComponent<T>();
            }
            catch (NullReferenceException e)
            {
                Debug.LogError("Error Adding Behaviour: " + typeof(T).ToString() + " - " + e.Message);
            }
        }

        if (disabled)
        {
            component.enabled = false;
            gameObject.SetActive(prevActiveState);
        }

        return component;
    }

    public static NetworkID GetOrAddNetworkID(this GameObject gameObject, MonoBehaviour networkedBehaviour, bool disabled = false)
    {

        // Looks for the NetworkID whose TargetBehaviour is networkedBehaviour, so one object can
        // carry a separate NetworkID per networked behaviour, and the first match wins. The
        // disabled flag works as in GetOrAddBehaviour.
        var prevActiveState = gameObject.activeSelf;
        if (disabled)
        {
            gameObject.SetActive(false);
        }
        var networkIDs = gameObject.GetComponents<NetworkID>();

        NetworkID networkID = null;

        foreach (var id in networkIDs)
        {
            if (id.TargetBehaviour == networkedBehaviour)
            {
                networkID = id;
                break;
            }
        }

        if (networkID == null)
        {
            try
            {
                // A new NetworkID gets its TargetBehaviour before ForceRegister is called. A later
                // lookup with the same behaviour then finds this component instead of adding
                // another.
                networkID = gameObject.AddComponent<NetworkID>();
                networkID.TargetBehaviour = networkedBehaviour;
                networkID.ForceRegister();
            }
            catch (NullReferenceException e)
            {
                Debug.LogError("Error Adding Behaviour: " + typeof(NetworkID).ToString() + " - " + e.Message);
            }
        }

        if (disabled)
        {
            networkID.enabled = false;
            gameObject.SetActive(prevActiveState);
        }

        return networkID;
    }

    public static T GetOrAddRenderer<T>(this GameObject gameObject, int index = 0, bool disabled = false) where T : Renderer
    {
        // Unlike the Behaviour and Collider variants, this never deactivates the object. enabled
        // is always set to !disabled, so a found renderer that was disabled is turned back on when
        // disabled is false.
        T[] targetComponents = gameObject.GetComponents<T>();
        T component = null;



        if (targetComponents != null && index < targetComponents.Length && targetComponents[index] != null)
        {
            component = targetComponents[index];
        }
        else
        {
            try
            {
                component = gameObject.AddComponent<T>();
            }
            catch (NullReferenceException e)
            {
                Debug.LogError("Error Adding Behaviour: " + typeof(T).ToString() + " - " + e.Message);
            }
        }


        component.enabled = !disabled;

        return component;
    }

    public static T GetOrAddCollider<T>(this GameObject gameObject, int index = 0, bool disabled = false) where T : Collider
    {
        // Follows the GetOrAddBehaviour pattern, but catches any exception from AddComponent and
        // restores the object's active state before disabling the collider.
        var prevActiveState = gameObject.activeSelf;
        if (disabled)
        {
            gameObject.SetActive(false);
        }
        T[] targetComponents = gameObject.GetComponents<T>();
        T component = null;



        if (targetComponents != null && index < targetComponents.Length && targetComponents[index] != null)
        {
            component = targetComponents[index];
        }
        else
        {
            try
            {
                component = gameObject.AddComponent<T>();
            }
            catch (Exception e)
            {
                Debug.LogError("Error Adding Collider: " + typeof(T).ToString() + " - " + e.Message);
            }
        }


        if (disabled)
        {
            gameObject.SetActive(prevActiveState);
            component.enabled = false;
        }
        return component;
    }

    public static Component GetOrAddComponent(this GameObject value, Type type, int index = 0)
    {
        // Non-generic form of GetOrAddComponent<T> for a type known only at run time, with the
        // same index rule and error handling.
        Component[] targetComponents = value.GetComponents(type);
        if (targetComponents != null && index < targetComponents.Length && targetComponents[index] != null)
        {
            return targetComponents[index];
        }
        else
        {
            Component component = null;
            try
            {
                component = value.AddComponent(type);
            }
            catch (Exception e)
            {
                Debug.LogError("Error Adding Component: " + type.ToString() + " - " + e.Message);
            }
            return component;
        }
    }

    //returns gameobject name and it's parent(s). Can't reference top of array, level 0 is top
    public static string HierarchyPath(this Transform t, int minOffset = 0, int maxOffset = 0)
    {
        string path = "";
        // levels starts at 1 for t and gains one per ancestor, so a root object gives 1 and B
        // under Root/A gives 3.
        int levels = 1;

        Transform last = t;
        while (last != null)
        {
            if (last.parent != null)
            {
                levels += 1;
                last = last.parent;
            }
            else
            {
                break;
            }
        }

        // Names are prepended as t climbs, and every kept name gains a leading slash, so the
        // result starts with "/". For B under Root/A, offsets (0, 0) give "/Root/A/B", minOffset 1
        // gives "/Root/A", and maxOffset 1 drops the root and gives "/A/B".
        for (int i = 0; i < levels; i++)
        {
            // Iteration starts at t, the deepest node, so minOffset skips levels counted from t's
            // end. t walks up one level on every iteration, including skipped ones.
            if (i >= minOffset && i < levels - maxOffset)
            {
                path = t.name + path;
                if (i < levels - maxOffset)
                {
                    t = t.parent;
                    path = "/" + path;
                }
            }
            else
            {
                t = t.parent;
            }
        }

        return path;
    }

    /// <summary>
    /// Custom Function since None available publically - https://stackoverflow.com/questions/1080442/be-warned-the-position-of-a-system-io-stream-object-should-be-set-to-zero-befo
    /// </summary>
    /// <param name="reader"></param>
    /// <returns></returns>
    public static byte[] ReadAllBytes(this BinaryReader reader)
    {
        // Reads from the reader's current position until Read returns 0, collecting 4096-byte
        // chunks in a MemoryStream. The bytes are consumed, and an exhausted reader yields an
        // empty array.
        using (var stream = new MemoryStream())
        {
            var buffer = new byte[4096];
            int read;
            while ((read = reader.Read(buffer, 0, buffer.Length)) != 0)
                stream.Write(buffer, 0, read);

            return stream.ToArray();
        }
    }
    /// <summary>
    /// Layout is an Int32 count followed by one Int32 per element, which ReadIntArray reads back.
    /// </summary>
    public static void Write(this BinaryWriter w, int[] array)
    {
        //unity 2019 doesn't suppport array write, write as index - first value is number of indexes
        w.Write(array.Length);
        for (int i = 0; i < array.Length; i++)
        {
            w.Write(array[i]);
        }
    }
    private static void EnsureElementsAvailable(BinaryReader br, long count, int minBytesPerElement)
    {
        Stream stream = br.BaseStream;
        // Rejects a count before any array is allocated when even the smallest size per element
        // cannot fit in what is left of a seekable stream: 1000 ints need at least 4000 bytes, so
        // 100 remaining bytes throw EndOfStreamException. Non-seekable or null streams and counts
        // of zero or less skip the check.
        if (count > 0 && stream != null && stream.CanSeek && count * minBytesPerElement > stream.Length - stream.Position)
        {
            throw new EndOfStreamException();
        }
    }
    public static int[] ReadIntArray(this BinaryReader r)
    {
        // The count is read as UInt32 from the four bytes Write(int[]) stored as a non-negative
        // Int32, so a count that Write produced reads back unchanged.
        uint length = r.ReadUInt32();
        EnsureElementsAvailable(r, length, sizeof(int));
        int[] arr = new int[length];
        for (int i = 0; i < length; i++)
        {
            arr[i] = r.ReadInt32();
        }
        return arr;
    }
    public static void WriteObject(this BinaryWriter w, System.Object objectToWrite)
    {
        // Stores a reference rather than the object's data: a bool flag, then the guid string of
        // the asset that EditorSystem maps the object to. A null object, or one with no asset,
        // writes only false.
        if (objectToWrite == null)
        {
            w.Write(false);
            return;
        }
        
        var asset = EditorSystem.Instance.GetAssetWithObject(objectToWrite);

        w.Write(asset != null);

        if (asset != null)
        {
            w.Write((string)asset.guid);
        }
    }
    public static GameObject ReadGameObject(this BinaryReader br)
    {
        object loadObj = br.ReadObject();
        if (loadObj == null)
            return null;

        // Only an object whose runtime type is exactly Transform yields a GameObject; a
        // RectTransform or any other type gives null.
        if (loadObj.GetType() == typeof(Transform))
        {
            return ((Transform)loadObj).gameObject;
        }
        else
            return null;
    }
    /// <summary>
    /// This CAN return null, so check it!
    /// </summary>
    /// <param name="br"></param>
    /// <returns></returns>
    public static object ReadObject(this BinaryReader br)
    {
        // Mirrors WriteObject, where false means no reference. The guid is resolved through
        // WorkshopController rather than the EditorSystem lookup used for writing, so the asset
        // must be known there when reading.
        if (br.ReadBoolean())
        {
            SerializableGuid guid = (SerializableGuid)br.ReadString();
            ModAsset asset = WorkshopController.Instance.GetAssetWithGuid(guid);
            if (asset == null)
            {
                Debug.LogError("Couldn't find object with guid: " + (string)guid);
                return null;
            }
            // Non-Unity assets come back as the ModAsset itself, while Unity-object assets come
            // back as their unityObjectAddressable, so the returned type depends on the asset.
            if (!asset.IsUnityObject)
            {
                return asset;
            }
            else
            {
                return asset.unityObjectAddressable;
            }
        }
        else
        {
            return null;
        }
    }



    public static InputHelp ReadInputHelp(this BinaryReader br)
    {
        // Reads a bool, then the keyboard array, then the controller array. Object-initializer
        // expressions run in written order, which matches Write(InputHelp).
        return new InputHelp() { seperateControllerActions = br.ReadBoolean(), keyboard = br.ReadInputDetailsArray(), controller = br.ReadInputDetailsArray() };
    }
    public static InputDetails[] ReadInputDetailsArray(this BinaryReader br)
    {
        // Read as a signed Int32 to match the count written by Write(InputDetails[]).
        int count = br.ReadInt32();
        // three length-prefixed strings, one bool and three ints
        EnsureElementsAvailable(br, count, 3 + 1 + 3 * sizeof(int));
        InputDetails[] details = new InputDetails[count];
        for (int i = 0; i < details.Length; i++)
        {
            details[i] = br.ReadInputDetails();
        }
        return details;
    }
    public static InputDetails ReadInputDetails(this BinaryReader br)
    {
        // Field order must stay identical to Write(InputDetails): three strings, a bool, then the
        // three enums as Int32.
        return new InputDetails()
        {
            keyboardAction = br.ReadString(),
            joystickAction = br.ReadString(),
            description = br.ReadString(),
            detailed = br.ReadBoolean(),
            axisContribution = (Rewired.Pole)br.ReadInt32(),
            controllerType = (Rewired.ControllerType)br.ReadInt32(),
            priority = (InputDetailsPriority)br.ReadInt32()
        };
    }
    public static void Write(this BinaryWriter bw, InputDetails id)
    {
        // Enums are written as Int32 so ReadInputDetails can cast them back; reordering any line
        // here changes the layout of every stored record.
        bw.Write(id.keyboardAction);
        bw.Write(id.joystickAction);
        bw.Write(id.description);
        bw.Write(id.detailed);
        bw.Write((int)id.axisContribution);
        bw.Write((int)id.controllerType);
        bw.Write((int)id.priority);
    }
    public static void Write(this BinaryWriter bw, InputDetails[] id)
    {
        bw.Write(id.Length);
        for (int i = 0; i < id.Length; i++)
        {
            bw.Write(id[i]);
        }
    }
    public static void Write(this BinaryWriter bw, InputHelp ih)
    {
        bw.Write(ih.seperateControllerActions);
        bw.Write(ih.keyboard);
        bw.Write(ih.controller);
    }
    public static void Write(this BinaryWriter bw, Keyframe frame)
    {
        // Each keyframe takes 28 bytes: six floats, then weightedMode and tangentMode as Int16 in
        // that order, as ReadKeyframe expects.
        bw.Write(frame.time);
        bw.Write(frame.value);
        bw.Write(frame.inTangent);
        bw.Write(frame.outTangent);
        bw.Write(frame.inWeight);
        bw.Write(frame.outWeight);
        bw.Write((short)frame.weightedMode);
        bw.Write((short)frame.tangentMode);
    }
    public static void Write(this BinaryWriter bw, AnimationCurve curve)
    {
        // Wrap modes are stored as one byte each, followed by an Int32 key count and the
        // keyframes; ReadAnimationCurve reads the same sequence.
        bw.Write((byte)curve.preWrapMode);
        bw.Write((byte)curve.postWrapMode);

        bw.Write(curve.length);
        for (int i = 0; i < curve.length; i++)
        {
            bw.Write(curve.keys[i]);
        }
    }
    public static void Write(this BinaryWriter bw, ParticleSystem.MinMaxCurve curve)
    {
        bw.Write((byte)curve.mode);
        bw.Write(curve.constantMin);
        bw.Write(curve.constant);
        bw.Write(curve.curveMultiplier);

        // These null flags are true when the curve is absent, the opposite sense from
        // WriteObject's flag, and ReadMinMaxCurve reads curve data only when the flag is false.
        // curveMax comes before curveMin.
        bw.Write(curve.curveMax == null);
        if (curve.curveMax != null)
        {
            bw.Write(curve.curveMax);
        }
        bw.Write(curve.curveMin == null);
        if (curve.curveMin != null)
        {
            bw.Write(curve.curveMin);
        }
    }
    public static void Write(this BinaryWriter bw, Color v)
    {
        // Four floats in r, g, b, a order, the same layout ReadColor and
        // WriteParam(ColorParameter) use.
        bw.Write(v.r);
        bw.Write(v.g);
        bw.Write(v.b);
        bw.Write(v.a);
    }
    public static void Write(this BinaryWriter bw, Gradient v)
    {

        // Both counts go first as Int16 so the reader can size its arrays before reading keys.
        // Each colour key is a Color then its time, each alpha key is its alpha then its time, and
        // the mode comes last.
        bw.Write((short)(v.colorKeys.Length));
        bw.Write((short)(v.alphaKeys.Length));

        for (int i = 0; i < v.colorKeys.Length; i++)
        {
            bw.Write(v.colorKeys[i].color);
            bw.Write(v.colorKeys[i].time);
        }
        for (int i = 0; i < v.alphaKeys.Length; i++)
        {
            bw.Write(v.alphaKeys[i].alpha);
            bw.Write(v.alphaKeys[i].time);
        }

        bw.Write((short)v.mode);
    }
    public static void Write(this BinaryWriter bw, Rect rect)
    {
        // Position then size, each as two floats, read back by ReadRect.
        bw.Write(rect.position);
        bw.Write(rect.size);
    }
    public static void Write(this BinaryWriter bw, Vector4 vec4)
    {
        bw.Write(vec4.x);
        bw.Write(vec4.y);
        bw.Write(vec4.z);
        bw.Write(vec4.w);
    }
    public static Rect ReadRect(this BinaryReader br)
    {
        // Arguments are evaluated left to right, so the first Vector2 read is the position and the
        // second is the size.
        return new Rect(br.ReadVector2(), br.ReadVector2());
    }
    public static Gradient ReadGradient(this BinaryReader br)
    {
        // Both counts are read before any key, matching the writer, which puts both counts first.
        var colorKeys = new GradientColorKey[br.ReadInt16()];
        var alphaKeys = new GradientAlphaKey[br.ReadInt16()];
        for (int i = 0; i < colorKeys.Length; i++)
        {
            colorKeys[i] = new GradientColorKey(br.ReadColor(),br.ReadSingle());
        }
        for (int i = 0; i < alphaKeys.Length; i++)
        {
            alphaKeys[i] = new GradientAlphaKey(br.ReadSingle(),br.ReadSingle());
        }
        return new Gradient()
        {
            mode = (UnityEngine.GradientMode)br.ReadInt16(),
            colorKeys = colorKeys,
            alphaKeys = alphaKeys
        };
    }
    public static Color ReadColor(this BinaryReader br)
    {
        return new Color(br.ReadSingle(), br.ReadSingle(), br.ReadSingle(), br.ReadSingle());
    }
    public static Color32 ReadColor32(this BinaryReader br)
    {
        // Four bytes in r, g, b, a order.
        return new Color32(br.ReadByte(), br.ReadByte(), br.ReadByte(), br.ReadByte());
    }
    public static void Write(this BinaryWriter value, Vector3 v)
    {
        value.Write(v.x);
        value.Write(v.y);
        value.Write(v.z);
    }

    public static void Write(this BinaryWriter value, Vector2 v)
    {
        value.Write(v.x);
        value.Write(v.y);
    }


    public static void WriteParam(this BinaryWriter value, Vector2Parameter v2p)
    {
        // Each post-processing parameter is stored as its overrideState bool followed by its
        // value. The matching Read*Parameter method fills an existing parameter in the same order.
        value.Write(v2p.overrideState);
        value.Write(v2p.value);
    }

    public static void WriteParam(this BinaryWriter value, FloatParameter fp)
    {
        value.Write(fp.overrideState);
        value.Write(fp.value);
    }

    public static void WriteParam(this BinaryWriter value, BoolParameter bp)
    {
        value.Write(bp.overrideState);
        value.Write(bp.value);
    }

    public static void WriteParam(this BinaryWriter value, ColorParameter colp)
    {
        value.Write(colp.overrideState);
        value.Write(colp.value.r);
        value.Write(colp.value.g);
        value.Write(colp.value.b);
        value.Write(colp.value.a);
    }
    public static void Write(this BinaryWriter value, Quaternion q)
    {
        // x, y, z, w order, matching ReadQuaternion's constructor arguments.
        value.Write(q.x);
        value.Write(q.y);
        value.Write(q.z);
        value.Write(q.w);
    }

    public static void Write(this BinaryWriter value, SimpleModHitAction val)
    {
        // The three enums are stored as Int32, followed by ScoreToAdd and HealthToAdd.
        value.Write((int)val.HitType);
        value.Write((int)val.HitTarget);
        value.Write((int)val.ActionType);
        value.Write(val.ScoreToAdd);
        value.Write(val.HealthToAdd);
    }
    public static void WriteJson(this BinaryWriter writer, object val)
    {
        // A null value is written as an empty string, which ReadJson<T> turns back into
        // default(T); any other value is written as pretty-printed JSON from JsonUtility.
        string json = val == null ? "" : JsonUtility.ToJson(val, true);
        writer.Write(json);
    }
    public static T ReadJson<T>(this BinaryReader reader) where T : new()
    {
        string json = reader.ReadString();
        // Only a null or empty string short-circuits, giving null for a reference type T.
        if (string.IsNullOrEmpty(json))
            return default(T);
        return JsonUtility.FromJson<T>(json);
    }
    public static object ReadJson(this BinaryReader reader, Type type)
    {
        // The string is consumed even when type is null, so the reader stays positioned at the
        // next field.
        string json = reader.ReadString();
        if (type == null)
            return null;
        return JsonUtility.FromJson(json, type);
    }
    public static UnityEngine.Keyframe ReadKeyframe(this BinaryReader br)
    {
        // weightedMode is cast from an Int16 and tangentMode read as a plain Int16, in the order
        // Write(Keyframe) uses.
        return new UnityEngine.Keyframe()
        {
            time = br.ReadSingle(),
            value = br.ReadSingle(),
            inTangent = br.ReadSingle(),
            outTangent = br.ReadSingle(),
            inWeight = br.ReadSingle(),
            outWeight = br.ReadSingle(),
            weightedMode = (UnityEngine.WeightedMode)br.ReadInt16(),
            tangentMode = br.ReadInt16()
        };
    }
    public static UnityEngine.AnimationCurve ReadAnimationCurve(this BinaryReader br)
    {
        WrapMode preWrap = (WrapMode)br.ReadByte();
        WrapMode postWrap = (WrapMode)br.ReadByte();

        // Read as Int32 to match the key count Write(AnimationCurve) stores.
        int keyCount = br.ReadInt32();
        // six floats and two shorts per keyframe
        EnsureElementsAvailable(br, keyCount, 6 * sizeof(float) + 2 * sizeof(short));
        UnityEngine.Keyframe[] keyframes = new UnityEngine.Keyframe[keyCount];
        for (int i = 0; i < keyframes.Length; i++)
        {
            keyframes[i] = br.ReadKeyframe();
        }
        return new AnimationCurve(keyframes)
        {
            preWrapMode = preWrap,
            postWrapMode = postWrap
        };
    }

    public static LayerMask ReadLayerMask(this BinaryReader br)
    {
        // A LayerMask is stored as its Int32 bitmask value.
        return new LayerMask()
        {
            value = br.ReadInt32()
        };
    }
    public static UnityEngine.ParticleSystem.MinMaxCurve ReadMinMaxCurve(this BinaryReader br)
    {
        // Reads mode, constantMin, constant and curveMultiplier in the writer's order, since
        // object-initializer assignments run top to bottom.
        var curve = new UnityEngine.ParticleSystem.MinMaxCurve()
        {
            mode = (UnityEngine.ParticleSystemCurveMode)br.ReadByte(),
            constantMin = br.ReadSingle(),
            constant = br.ReadSingle(),
            curveMultiplier = br.ReadSingle(),
        };

        // A false flag means curve data follows. A true flag means the curve was null and nothing
        // follows, so the field keeps its default.
        if (!br.ReadBoolean())
        {
            curve.curveMax = br.ReadAnimationCurve();
        }
        if (!br.ReadBoolean())
        {
            curve.curveMin = br.ReadAnimationCurve();
        }

        return curve;
    }
    public static Vector2 ReadVector2(this BinaryReader value)
    {
        return new Vector2(value.ReadSingle(), value.ReadSingle());
    }

    public static Vector3 ReadVector3(this BinaryReader value)
    {
        return new Vector3(value.ReadSingle(), value.ReadSingle(), value.ReadSingle());
    }

    public static Vector4 ReadVector4(this BinaryReader value)
    {
        return new Vector4(value.ReadSingle(), value.ReadSingle(), value.ReadSingle(), value.ReadSingle());
    }


    public static void ReadVector2Parameter(this BinaryReader value, Vector2Parameter v2p)
    {
        // Fills the supplied parameter in place rather than returning a new one, so the caller
        // must pass the instance to update.
        v2p.overrideState = value.ReadBoolean();
        v2p.value = value.ReadVector2();
    }

    public static void ReadFloatParameter(this BinaryReader value, FloatParameter fp)
    {
        fp.overrideState = value.ReadBoolean();
        fp.value = value.ReadSingle();
    }

    public static void ReadBoolParameter(this BinaryReader value, BoolParameter bp)
    {
        bp.overrideState = value.ReadBoolean();
        bp.value = value.ReadBoolean();
    }

    public static void ReadColorParameter(this BinaryReader value, ColorParameter colp)
    {
        colp.overrideState = value.ReadBoolean();
        // Uses the same four-float layout as WriteParam(ColorParameter).
        colp.value = new Color(value.ReadSingle(), value.ReadSingle(), value.ReadSingle(), value.ReadSingle());
    }

    public static Quaternion ReadQuaternion(this BinaryReader value)
    {
        return new Quaternion(value.ReadSingle(), value.ReadSingle(), value.ReadSingle(), value.ReadSingle());
    }

    public static SerializableGuid ReadSerializableGuid(this BinaryReader value)
    {
        // The guid is stored as a plain length-prefixed string and converted with
        // SerializableGuid's explicit string conversion.
        return (SerializableGuid)value.ReadString();
    }

    public static string ToImGuiStringRGBA(this Color color)
    {
        // ToHtmlStringRGBA gives eight hex digits without a leading '#', so Color.red becomes
        // "!>FF0000FF".
        return "!>" + ColorUtility.ToHtmlStringRGBA(color);
    }
    public static string ToImGuiStringRGBA(this Color32 color)
    {
        // Converts to Color first, mapping each byte to 0..1 by dividing by 255, so both overloads
        // give the same string.
        return ToImGuiStringRGBA((Color)color);
    }

    /// <summary>
    /// Similar to built in Instantiate, except clones correct type and maintains reference.
    /// </summary>
    /// <typeparam name="T">Type derived from ScriptableObject</typeparam>
    /// <param name="scriptableObject">Object to clone.</param>
    /// <returns>Cloned object.</returns>
    /// <remarks>
    /// From https://stackoverflow.com/a/67845575/5228524
    /// https://discussions.unity.com/t/instantiate-scriptableobject-maintain-references/824861
    /// </remarks>
    public static T Clone<T>(this T scriptableObject) where T : ScriptableObject
    {
        // A null input is logged and replaced by a new default instance of T. Because typeof(T) is
        // used, the result is always exactly T, never a derived type.
        if (scriptableObject == null)
        {
            Debug.LogError(string.Format("ScriptableObject was null. Returning default {0} object.", typeof(T)));
            return (T)ScriptableObject.CreateInstance(typeof(T));
        }

        T clone = UnityEngine.Object.Instantiate(scriptableObject);
        // Instantiate appends "(Clone)" to the name, so the source name is copied back to keep the
        // clone's name equal to the original's.
        clone.name = scriptableObject.name;
        return clone;
    }
}
