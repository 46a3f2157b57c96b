/*
 * Makes the attached UITexture pulse by moving its alpha between 0.2 and 1.0 in steps of 0.01,
 * reversing at each bound. CSceneTitle calls AnimeReset to make it fully opaque before changing
 * scene.
 */
using UnityEngine;

public class CStartTextureAnime : MonoBehaviour {

	enum eANIME_MODE
	{
		ANIME_IN = 0,
		ANIME_OUT,
		ANIME_NO
	};

	const float ANIME_SPEED = 0.01f;
	const float ANIME_PARAM_MIN = 0.2f;
	const float ANIME_PARAM_MAX = 1.0f;
	eANIME_MODE m_ModeSequence;

	// Use this for initialization
	void Start () {
		m_ModeSequence = eANIME_MODE.ANIME_IN;
	}

	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Steps run from OnGUI, which Unity may call several times per frame, so the pulse speed
	/// follows GUI events rather than frames.
	/// </summary>
	void OnGUI()
	{
		AnimeUpdate();
	}

	/// <summary>
	/// Sets alpha to 1 without changing direction, so the next step carries on from there.
	/// </summary>
	public void AnimeReset()
	{
		UITexture texture = this.gameObject.GetComponent<UITexture>();
		
		if ( texture != null )
		{
			Material material = texture.material;
			Color color	= texture.color;
			color.a = 1.0f;
			texture.color = color;
			texture.material = material;
		}
	}

	void AnimeUpdate()
	{
		UITexture texture = this.gameObject.GetComponent<UITexture>();
		
		if ( texture != null )
		{
			Material material = texture.material;
			Color color	= texture.color;
			
			switch( m_ModeSequence )
			{
			case eANIME_MODE.ANIME_IN:
				color.a += ANIME_SPEED;
				// Clamping at the bounds makes each half-cycle take about 80 steps between 0.2 and
				// 1.0.
				if ( color.a > ANIME_PARAM_MAX ) {
					color.a = ANIME_PARAM_MAX;
					m_ModeSequence = eANIME_MODE.ANIME_OUT;
				}
				break;
			case eANIME_MODE.ANIME_OUT:
				color.a -= ANIME_SPEED;
				if ( color.a < ANIME_PARAM_MIN ) {
					color.a = ANIME_PARAM_MIN;
					m_ModeSequence = eANIME_MODE.ANIME_IN;
				}
				break;
			case eANIME_MODE.ANIME_NO:
				break;
			}
			
			texture.color = color;
			texture.material = material;
		}
	}
}
