/*
 * Puts a `LowPolyWater` grid into a mod renderer component. `SetupComponents` fetches or adds the
 * water, builds its mesh, and gives it a private copy of a base material loaded by address. After
 * that, the colour and wave setters clamp their values and push them into shader properties. Size
 * changes only alter the grid's fields; `Build` regenerates the mesh and then the clickable
 * collider.
 */
using ModSystem;
using UnityEngine;
using UnityEngine.AddressableAssets;

[DisallowMultipleComponent, ModWikiPageURL("https://workshop.example/wiki/Water_Component"), ModSerialized(typeof(LowPolyWater), "Water", "\uf773", true, ModBehaviourLoadPriority.Default, ComponentIconColor.Blue, "Rendering", PummelModTypeFlags.All, true), ModCustomInspector(typeof(ModWaterInspector))]
public class ModWater : ModRenderer
{
	/// <summary>
	/// A copy made per instance in `SetupComponents`, so shader edits don't touch the shared base
	/// asset; null before setup.
	/// </summary>
	[SerializeField]
	private Material m_waterMat;

	[SerializeField]
	private Color m_deepColor = new Color32(0, 98, 200, 175);

	[SerializeField]
	private Color m_shallowColor = new Color32(28, 187, 128, 175);

	[SerializeField]
	private Color m_frothColor = Color.white;

	[SerializeField]
	private float m_waveHeight = 0.1f;

	[SerializeField]
	private float m_waveSpeed = 1.75f;

	/// <summary>
	/// The water grid is stored in the base class's `Component` slot and cast on each access.
	/// </summary>
	private LowPolyWater m_water
	{
		get
		{
			return (LowPolyWater)(object)Component;
		}
		set
		{
			Component = value;
		}
	}

	public int Width
	{
		get
		{
			return m_water.width;
		}
		set
		{
			// Clamped to 0–1000, so 1500 is stored as 1000; the mesh keeps its old shape until
			// `Build` or `Start`.
			m_water.width = Mathf.Clamp(value, 0, 1000);
		}
	}

	public int Height
	{
		get
		{
			return m_water.height;
		}
		set
		{
			m_water.height = Mathf.Clamp(value, 0, 1000);
		}
	}

	public float CellSize
	{
		get
		{
			return m_water.cellSize;
		}
		set
		{
			m_water.cellSize = Mathf.Clamp(value, 0f, 100f);
		}
	}

	public Color DeepColor
	{
		get
		{
			return m_deepColor;
		}
		set
		{
			m_deepColor = value;
			// Before a material exists, only the field is stored.
			if (m_waterMat == null)
			{
				return;
			}
			m_waterMat.SetColor("_DeepColor", m_deepColor);
		}
	}

	public Color ShallowColor
	{
		get
		{
			return m_shallowColor;
		}
		set
		{
			m_shallowColor = value;
			if (m_waterMat == null)
			{
				return;
			}
			m_waterMat.SetColor("_ShallowColor", m_shallowColor);
		}
	}

	public Color FrothColor
	{
		get
		{
			return m_frothColor;
		}
		set
		{
			m_frothColor = value;
			if (m_waterMat == null)
			{
				return;
			}
			m_waterMat.SetColor("_FrothColor", m_frothColor);
		}
	}

	public float WaveHeight
	{
		get
		{
			return m_waveHeight;
		}
		set
		{
			// Clamped to 0–100, so -1 becomes 0 before it reaches the shader.
			m_waveHeight = Mathf.Clamp(value, 0f, 100f);
			if (m_waterMat == null)
			{
				return;
			}
			m_waterMat.SetFloat("_WaveHeight", m_waveHeight);
		}
	}

	public float WaveSpeed
	{
		get
		{
			return m_waveSpeed;
		}
		set
		{
			m_waveSpeed = Mathf.Clamp(value, 0f, 100f);
			if (m_waterMat == null)
			{
				return;
			}
			m_waterMat.SetFloat("_WaveSpeed", m_waveSpeed);
		}
	}

	public override void SetupComponents()
	{
		m_water = gameObject.GetOrAddBehaviour<LowPolyWater>(GetIndex, false);
		m_water.Init();
		m_water.BuildMesh();
		// `WaitForCompletion` blocks until the base material has loaded.
		Material val = Addressables.LoadAssetAsync<Material>((object)"Materials/ModWaterBase").WaitForCompletion();
		m_waterMat = new Material(val);
		m_water.SetMaterial(m_waterMat);
		base.SetupComponents(ModClickableColliderType.Mesh);
	}

	protected override void SetState(bool state)
	{
		base.SetState(state);
		if (m_water != null)
		{
			((Behaviour)m_water).enabled = state;
		}
		// The renderer is toggled only once a material exists; this line also reads `m_water`
		// without a null check.
		if (m_waterMat != null && m_water.MeshRenderer != null)
		{
			((Renderer)m_water.MeshRenderer).enabled = state;
		}
	}

	protected override void Start()
	{
		// Rebuilds the mesh before the base start logic runs, so it reflects any size values set
		// since setup.
		m_water.BuildMesh();
		base.Start();
	}

	public void Build()
	{
		m_water.BuildMesh();
		// The collider is refreshed after the rebuild so that clicks match the new mesh shape.
		UpdateClickableCollider(ModClickableColliderType.Mesh, null);
	}
}
