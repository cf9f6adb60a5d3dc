/*
 * Runs a free-flying editor camera whose Update reads mouse, keyboard and, once Rewired is ready,
 * joystick look axes every frame. It then picks one of two modes: right-button look-and-move, or
 * drag, which starts on a middle-button press or on a left click while the editor's gizmo
 * operation is DRAG. Look-and-move frames add to m_targetPosition, and UpdateCamera eases the
 * transform toward it. Scroll and drag move the transform directly and then reset the target to
 * match, so the easing does not pull the camera back. Focus only sets the target, so the camera
 * reaches a focused object over the next non-drag frames. A middle-button drag switches
 * EditorSystem's shared gizmo operation to DRAG and puts it back on release.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Rewired;

[RequireComponent(typeof(Camera))]
public class EditorCamera : MonoBehaviour
{
    /// <summary>
    /// Movement speed in units per second; UpdateCamera gets a unit-length direction scaled by this
    /// and unscaledDeltaTime.
    /// </summary>
    [SerializeField]
    private float m_camSpeed = 3.0f;
    /// <summary>
    /// Used in place of m_camSpeed while LeftShift is held, whether or not the camera is being
    /// steered.
    /// </summary>
    [SerializeField]
    private float m_camBoostSpeed = 6.0f;
    /// <summary>
    /// Degrees of yaw or pitch per unit of mouse delta while looking with the right button.
    /// </summary>
    [SerializeField]
    private float m_camRotationSpeed = 1.0f;
    /// <summary>
    /// Scales the per-frame drag offset; it is not multiplied by frame time, so it tracks raw mouse
    /// travel.
    /// </summary>
    [SerializeField]
    private float m_camDragMagnitude = 1.0f;
    [SerializeField]
    private float m_camScrollSpeed = 6.0f;

    /// <summary>
    /// Camera that the F key passes to Focus; Focus uses its field of view and its forward axis.
    /// </summary>
    [SerializeField]
    public Camera m_camera;

    [SerializeField]
    public bool draw = false;
    [SerializeField]
    private bool m_getKeyboardInput = true;
    [SerializeField]
    private bool m_getMouseInput = true;

    /// <summary>
    /// Position that UpdateCamera eases toward; every code path that moves the transform directly
    /// rewrites this to match.
    /// </summary>
    private Vector3 m_targetPosition;
    /// <summary>
    /// SmoothDamp velocity state; it must persist between frames for the easing to stay continuous.
    /// </summary>
    private Vector3 m_targetVelocity;
    /// <summary>
    /// Passed as the X (pitch) Euler angle; the starting 30 tilts the view downward once the first
    /// non-drag frame writes the rotation.
    /// </summary>
    private float m_zRotation = 30.0f;
    /// <summary>
    /// Yaw in degrees, kept in [0, 360] by UpdateCamera.
    /// </summary>
    private float m_yRotation = 0.0f;

    private bool m_isPanningCamera;
    private bool m_isDraggingCamera;
    /// <summary>
    /// Last cursor passed to Cursor.SetCursor, so the cursor is changed only when the wanted
    /// texture differs.
    /// </summary>
    private Texture2D m_currentCursorTexture;
    public Texture2D m_dragCursorTexture;
    public Texture2D m_dragClickCursorTexture;
    /// <summary>
    /// Non-null only during a middle-button drag, holding the gizmo operation to restore when that
    /// button is released.
    /// </summary>
    private ImGuizmoOperation? m_middleClickPrevOpMode = null;

    /// <summary>
    /// Last object Focus aimed at; pressing F again on the same object toggles m_focusOnPivot.
    /// </summary>
    private GameObject m_lastFocusTarget;
    private bool m_focusOnPivot = false;

    /// <summary>
    /// Gates the arrow keys and the F key; WASDQE movement depends on right-button panning instead.
    /// </summary>
    public bool GetKeyboardInput
    {
        get
        {
            return m_getKeyboardInput;
        }
        set
        {
            m_getKeyboardInput = value;
        }
    }

    /// <summary>
    /// Gates scrolling and the button presses that start panning or dragging; button releases are
    /// still handled when this is false, so a mode already under way can still end.
    /// </summary>
    public bool GetMouseInput
    {
        get
        {
            return m_getMouseInput;
        }
        set
        {
            m_getMouseInput = value;
        }
    }

    void Awake()
    {
        // Seeds the target with the placed position so the first SmoothDamp does not pull the
        // camera toward the origin.
        m_targetPosition = transform.position;
    }

    // Update is called once per frame
    void Update ()
    {
		Vector3 inputMove = Vector3.zero;
        Vector2 inputRot = Vector2.zero;
        Vector3 inputRotAxis = Vector3.zero;

        float curSpeed = Input.GetKey(KeyCode.LeftShift)? m_camBoostSpeed : m_camSpeed;
        Texture2D cursorTextureToUse = null;
        // The same delta drives both right-button look and dragging, whichever source supplies it.
        Vector2 mouseDelta = Rewired.ReInput.isReady ? Rewired.ReInput.controllers.Mouse.screenPositionDelta : new Vector2(UnityEngine.Input.GetAxis("Mouse X"), UnityEngine.Input.GetAxis("Mouse Y"));
        Vector3 joystickDelta = Vector3.zero;

        if(Rewired.ReInput.isReady)
        {
            var p = Rewired.ReInput.players.SystemPlayer;
            // The joystick look axes are only read when Rewired is ready; otherwise the joystick
            // delta stays zero.
            joystickDelta = new Vector2(p.GetAxisRaw(InputActions.ThirdPersonLookHorizontal),
                                            p.GetAxisRaw(InputActions.ThirdPersonLookVertical));
        }

        if(m_getMouseInput)
        {
            float mouseWheel = Input.GetAxis("Mouse ScrollWheel");
            if(mouseWheel != 0f)
            {
                // Moves along the current forward axis at once (a positive wheel value moves
                // forward); the target is reset below so the easing keeps the new spot.
                transform.position += transform.forward * Input.GetAxis("Mouse ScrollWheel") * m_camScrollSpeed;
                m_targetPosition = transform.position;
            }

            if(Input.GetMouseButtonDown(1))
            {
                m_isPanningCamera = true;
                m_isDraggingCamera = false;
            }

            bool middleMouseDown = Input.GetMouseButtonDown(2);
            if(middleMouseDown)
            {
                // Saves the current operation so releasing the middle button can restore it.
                m_middleClickPrevOpMode = EditorSystem.Instance.CurGizmoOperation;
                EditorSystem.Instance.CurGizmoOperation = ImGuizmoOperation.DRAG;
                m_isPanningCamera = false;
                m_isDraggingCamera = true;
            }
            else if (Input.GetMouseButtonDown(0) && EditorSystem.Instance.CurGizmoOperation == ImGuizmoOperation.DRAG)
            {
                m_isPanningCamera = false;
                m_isDraggingCamera = true;
            }

            // Shows the drag cursor while the operation is DRAG; an active drag replaces it with
            // the click cursor further down.
            if (EditorSystem.Instance.CurGizmoOperation == ImGuizmoOperation.DRAG)
                cursorTextureToUse = m_dragCursorTexture;
        }

        // Keyboard Based Input:
        if (GetKeyboardInput && EditorSystem.Instance.SceneViewWidget.IsFocused)
        {
            if (Input.GetKey(KeyCode.LeftArrow))
                inputMove -= transform.right;
            if (Input.GetKey(KeyCode.RightArrow))
                inputMove += transform.right;
            if (Input.GetKey(KeyCode.DownArrow))
                inputMove -= transform.forward;
            if (Input.GetKey(KeyCode.UpArrow))
                inputMove += transform.forward;
        }

        // Mouse Based Input:
        if (m_isPanningCamera)
        {
            // These directions add to any arrow-key input, and the sum is normalised later; for
            // example W plus D gives length √2, which becomes 1, so diagonals are not faster.
            if (Input.GetKey(KeyCode.A))
                inputMove -= transform.right;
            if (Input.GetKey(KeyCode.D))
                inputMove += transform.right;
            if (Input.GetKey(KeyCode.Q))
                inputMove -= transform.up;
            if (Input.GetKey(KeyCode.E))
                inputMove += transform.up;
            if (Input.GetKey(KeyCode.S))
                inputMove -= transform.forward;
            if (Input.GetKey(KeyCode.W))
                inputMove += transform.forward;
        }

        if (m_isPanningCamera)
            inputRot = mouseDelta;

		// Dragging moves the camera against the mouse movement and the joystick look axes.
		if(m_isDraggingCamera)
		{
            cursorTextureToUse = m_dragClickCursorTexture;
			// Builds a world-space offset opposite to the mouse movement: moving the mouse right
			// shifts the camera left along its own right axis.
			inputRotAxis -= transform.right * (joystickDelta.x + mouseDelta.x);
			inputRotAxis -= transform.up * (joystickDelta.y + mouseDelta.y);
		}


        // Update middle-mouse-drag state
        if(!m_middleClickPrevOpMode.HasValue)
        {
            // Left release ends only a drag started by a left click, because a middle-button drag
            // always has a saved operation.
            if (Input.GetMouseButtonUp(0))
                m_isDraggingCamera = false;
        }
        else
        {
            // If something else changed the operation during a middle-button drag, the drag ends
            // without restoring the saved value.
            if (EditorSystem.Instance.CurGizmoOperation != ImGuizmoOperation.DRAG)
            {
                m_middleClickPrevOpMode = null;
                m_isDraggingCamera = false;
            }

            if (Input.GetMouseButtonUp(2))
            {
                EditorSystem.Instance.CurGizmoOperation = m_middleClickPrevOpMode.Value;
                m_middleClickPrevOpMode = null;
                m_isDraggingCamera = false;
            }
        }

        // The panning flag is cleared after this frame's movement was gathered, so the release
        // frame still moves.
        if (Input.GetMouseButtonUp(1))
            m_isPanningCamera = false;

        if(m_isDraggingCamera)
        {
            // A drag moves the transform without easing, and UpdateCamera is skipped, so rotation
            // is not rewritten during a drag.
            transform.position += inputRotAxis * m_camDragMagnitude;
            m_targetPosition = transform.position;
        }
        else
            UpdateCamera(inputMove.normalized * Time.unscaledDeltaTime * curSpeed, inputRot);


        if (GetKeyboardInput && Input.GetKeyDown(KeyCode.F))
        {
            var selectionManager = EditorSystem.Instance.GetSelectionManager();
            var selectionCount = selectionManager.GetSelectedObjectCount();

            if(selectionCount > 0)
            {
                List<GameObject> objects = new List<GameObject>();


                // Other tool positions leave the list empty, and Focus then aims at the selection
                // pivot from 2 units away.
                if(EditorSystem.Instance.CurToolPosition == ToolPosition.LAST_SELECTED)
                {
                    objects.Add(selectionManager.GetLastSelected());
                }
                else if(EditorSystem.Instance.CurToolPosition == ToolPosition.CENTER)
                {
                    for(int i = 0; i < selectionManager.GetSelectedObjectCount(); ++i)
                    {
                        objects.Add(selectionManager.GetSelectedObjectAtIndex(i));
                    }
                }

                // For the same selection, the first F frames the bounds, the second aims at the
                // pivot, and the third frames the bounds again.
                if(objects.Count > 0 && m_lastFocusTarget == objects.Last())
                {
                    m_focusOnPivot = !m_focusOnPivot;
                }
                else
                {
                    m_focusOnPivot = false;
                    m_lastFocusTarget = null;
                }

                Focus(objects, m_camera, m_focusOnPivot);
            }
        }

        if (m_currentCursorTexture != cursorTextureToUse)
        {
            m_currentCursorTexture = cursorTextureToUse;
            // A null texture here gives the default system cursor.
            Cursor.SetCursor(m_currentCursorTexture, Vector2.zero, CursorMode.Auto);
        }
    }

    private void UpdateCamera(Vector3 moveInput, Vector2 rotInput)
    {
        m_targetPosition += moveInput;
        // The smoothing time is 0.1 s and the very large maximum leaves speed effectively
        // unlimited.
        transform.position = Vector3.SmoothDamp(transform.position, m_targetPosition, ref m_targetVelocity, 0.1f, 9999999f, Time.unscaledDeltaTime);
		// Moving the mouse up lowers the X angle, which tilts the view up; pitch is not clamped.
		m_zRotation -= rotInput.y * m_camRotationSpeed;
        m_yRotation += rotInput.x * m_camRotationSpeed;
        // Wraps yaw by one turn per frame; for example 359 + 3 = 362 becomes 2.
        if (m_yRotation > 360.0f)
            m_yRotation -= 360.0f;
        else if (m_yRotation < 0.0f)
            m_yRotation += 360.0f;

		transform.rotation = Quaternion.Euler(m_zRotation, m_yRotation, 0.0f);
    }

    public void Focus(GameObject go, Camera camera, bool focusOnPivot = false)
    {
        // Wraps the single object in a list so both overloads share one path.
        Focus(new List<GameObject> { go }, camera, focusOnPivot);
    }

    public void Focus(List<GameObject> focusGameobjects, Camera camera, bool focusOnPivot = false)
    {
        // Starts from the selection pivot at 2 units; these values stand when focusing on the
        // pivot or when no renderer is found.
        var focusPivotPoint = EditorSystem.Instance.GetSelectionManager().GetSelectionPivotPoint(EditorSystem.Instance.CurToolPosition);
        float focusDistance = 2.0f;
        if (!focusOnPivot)
        {
            // Calculate focus distance and target position:
            List<Renderer> allRenderers = new List<Renderer>();
            foreach(var go in focusGameobjects)
            {
                // GetComponentsInChildren without an argument skips inactive objects, so hidden
                // parts do not widen the bounds.
                allRenderers.AddRange(go.GetComponentsInChildren<Renderer>());
            }

            if (allRenderers.Count > 0)
            {
                Bounds bounds = allRenderers[0].bounds;
                for(int rendererIndex = 1; rendererIndex < allRenderers.Count; ++rendererIndex)
                {
                    bounds.Encapsulate(allRenderers[rendererIndex].bounds);
                }

                focusPivotPoint = bounds.center;

                Vector3 objSize = bounds.max - bounds.min;
                float objSizeMax = Mathf.Max(objSize.x, objSize.y, objSize.z);
                float cameraView = 2.0f * Mathf.Tan(0.5f * Mathf.Deg2Rad * camera.fieldOfView); // Visible height 1 meter in front
                focusDistance = 1.15f * objSizeMax / cameraView; // Combined wanted distance from the object
                // With a 60° field of view, cameraView = 2 · tan 30° ≈ 1.155; an object 2 units
                // wide gives 1.15 · 2 / 1.155 ≈ 1.99, plus 1, so about 2.99 units away.
                focusDistance += 0.5f * objSizeMax;
            }
        }

        // Keeps the current orientation and backs off along the camera's forward axis; only the
        // target changes, and the camera eases there on later frames.
        m_targetPosition = focusPivotPoint - focusDistance * camera.transform.forward;
        // An empty list clears the last focus target.
        m_lastFocusTarget = focusGameobjects.Count > 0 ? focusGameobjects.Last() : null;
    }

    public void SetTargetPosition(Vector3 position)
    {
        // The camera eases to this position on the following non-drag frames.
        m_targetPosition = position;
    }

    public void SetRotation(Vector3 euler)
    {
        // X becomes pitch and Y becomes yaw, while Z is ignored; nothing is wrapped here, and the
        // next UpdateCamera applies the rotation.
        m_zRotation = euler.x;
        m_yRotation = euler.y;
    }
}
