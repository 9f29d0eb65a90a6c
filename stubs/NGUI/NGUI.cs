// Stand-in for the NGUI menu package: the widgets and the tweener that the scripts call, holding
// their state; nothing is drawn.
using UnityEngine;

public class UISprite : MonoBehaviour
{
	public Color color = Color.white;
}

public class UILabel : MonoBehaviour
{
	public string text;
	public float alpha = 1;
}

public class UITexture : MonoBehaviour
{
	public Texture mainTexture;
}

public class UISlider : MonoBehaviour
{
	[SerializeField] float m_Value;

	/// <summary>
	/// Kept within 0..1.
	/// </summary>
	public float value { get => m_Value; set => m_Value = Mathf.Clamp01(value); }
}

/// <summary>
/// Once played forward, its factor runs from 0 to 1 over its duration.
/// </summary>
public class UITweener : MonoBehaviour
{
	public float duration = 1;
	public float tweenFactor;
	bool playing;

	public void ResetToBeginning()
	{
		tweenFactor = 0;
	}

	public void PlayForward()
	{
		playing = true;
		enabled = true;
	}

	void Update()
	{
		if (playing) {
			tweenFactor = Mathf.Clamp01(tweenFactor + Time.deltaTime / duration);
			playing = tweenFactor < 1;
		}
	}
}
