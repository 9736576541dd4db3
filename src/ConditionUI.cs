/*
 * Counter badge for one goal. SetValue sets the number, and each Decrease lowers it by one,
 * updates the optional label and plays a cookie particle effect. When the count first reaches
 * zero, the icon is swapped for a check mark, once only. Decrease does nothing at zero, so the
 * count never goes negative.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ConditionUI : MonoBehaviour
{
	public GameObject imageObj;
	public Text lblCount;
	public GameObject checkObj;

	private Transform m_Root;
	private int m_Value;
	private bool m_Complete;
	private Image m_Image;

	private void Start()
	{
		m_Complete = false;
		m_Image = imageObj.GetComponent<Image>();
	}

	public void SetValue(int value)
	{
		m_Value = value;
		if (lblCount != null)
		{
			lblCount.text = m_Value.ToString();
		}
	}

	public void Decrease()
	{
		if (m_Value <= 0)
		{
			return;
		}

		m_Value--;
		if (lblCount != null)
		{
			lblCount.text = m_Value.ToString();
		}

		if (m_Value == 0 && m_Complete == false)
		{
			m_Complete = true;
			imageObj.SetActive(false);
			checkObj.SetActive(true);
		}

		PlayParticle();
	}

	private void PlayParticle()
	{
		// The callback gives the spawned particles this goal's icon texture, so m_Image from Start
		// must already be set when Decrease runs.
		EffectManager.Play("Prefabs/Effect/FX_Cookie", transform, Vector3.zero, false, false, delegate (GameObject go)
		{
			var p = go.transform.GetChild(0).GetComponent<ParticleSystem>();
			var renderer = p.GetComponent<Renderer>();
			p.startSize = 1f;
			renderer.material.SetTexture("_MainTex", m_Image.sprite.texture);
		});
	}
}
