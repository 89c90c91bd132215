/*
 * Scroller holds a speed and a base speed captured once from the inspector value; TextureScroller
 * moves a material's texture horizontally by that speed each frame.
 */
using UnityEngine;

public class Scroller : MonoBehaviour
{
	[SerializeField]
	protected float m_Speed;
	protected float m_BaseSpeed;
    protected bool m_Inited;

	public float speed
	{
        get
        {
            Init();
            return m_Speed;
        }
        set
        {
            Init();
            m_Speed = value;
        }
	}

    public float baseSpeed
	{
        get
        {
            Init();
            return m_BaseSpeed;
        }
        set
        {
            Init();
            m_BaseSpeed = value;
        }
	}

	protected virtual void Awake()
	{
        Init();
	}

    /// <summary>
    /// Runs lazily so that accessors used before Awake still capture the inspector value: with 0.5
    /// there, Background.SetSpeed(2) gives a speed of 1 while baseSpeed stays 0.5.
    /// </summary>
    protected virtual void Init()
    {
        if (m_Inited == false)
        {
            m_BaseSpeed = m_Speed;
            m_Inited = true;
        }
    }
}

public class TextureScroller : Scroller
{
	[SerializeField]
	private float m_OffsetY;
	protected Material m_Material;
	protected Renderer m_Renderer;
	
	void Start () 
	{
		m_Renderer = GetComponent<Renderer>();
	    // Uses the shared material, so every renderer sharing it scrolls together.
	    m_Material = m_Renderer.sharedMaterial;
	}
	
	void Update () 
	{
		float offsetX = m_Material.mainTextureOffset.x;
		m_Material.mainTextureOffset = new Vector2(offsetX + m_Speed * Time.deltaTime, m_OffsetY);
	}
}
