/*
 * Pulses a sprite: its x and y scale swing one unit either side of the starting x scale, and its
 * alpha follows the same sine scaled by m_NormalAlpha. m_Magnitude speeds up the running time, and
 * m_Amplitude multiplies it inside the sine.
 */
using UnityEngine;

public class SpriteRendererPingPongAlphaScale : MonoBehaviour
{

	private float m_StartFloat;
	private float m_DeltaTime;
	[SerializeField]
	private float m_Amplitude;
	[SerializeField]
	private float m_Magnitude;

	[SerializeField]
	private SpriteRenderer m_SpriteRenderer;
	[SerializeField, Range (0.00f, 0.50f)]
	private float m_NormalAlpha;

	private Color m_GetColor;

	private void Start(){
		m_StartFloat = (this.transform.localScale.x);
		m_GetColor = m_SpriteRenderer.color;
	}

	private void Update ()
	{
		m_DeltaTime += Time.deltaTime*m_Magnitude;
		this.transform.localScale = (new Vector2 (m_StartFloat+Mathf.Sin (m_DeltaTime * m_Amplitude),m_StartFloat+ Mathf.Sin (m_DeltaTime * m_Amplitude)));
		m_SpriteRenderer.color = new Color	(
			m_GetColor.r,
			m_GetColor.g,
			m_GetColor.b,
			m_NormalAlpha * Mathf.Sin (m_DeltaTime * m_Amplitude));
	}
}
