// Stand-in for the NGUI widgets and tweens: widgets keep their state; a tween, while enabled,
// plays from its from to its to over its duration, then disables itself.
using System;
using UnityEngine;

public class UIRect : MonoBehaviour {
	public float alpha = 1;
}

public class UIWidget : UIRect {
	public Color color = Color.white;
}

public class UILabel : UIWidget {
	public string text = "";
}

public class UISprite : UIWidget {
	public float fillAmount = 1;
}

public class UITexture : UIWidget { }

public class UIPanel : UIRect { }

public class UISlider : UIWidget {
	public float value = 1;
}

public abstract class UITweener : MonoBehaviour {
	public float duration = 1;
	float factor;
	public void ResetToBeginning() {
		factor = 0;
		Sample(0);
	}
	void Update() {
		factor = Math.Min(1, factor + Time.deltaTime / duration);
		Sample(factor);
		if (factor >= 1) {
			enabled = false;
		}
	}
	protected abstract void Sample(float f);
}

public class TweenAlpha : UITweener {
	public float from = 1, to = 0;
	protected override void Sample(float f) => GetComponent<UIRect>().alpha = from + (to - from) * f;
}

public class TweenScale : UITweener {
	public Vector3 from = new Vector3(1.2f, 1.2f, 1), to = new Vector3(1, 1, 1);
	protected override void Sample(float f) => transform.localScale = from + (to - from) * f;
}
