// Stand-in for the NGUI toolkit's widgets: plain state that the game's scripts set and read.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    public int width = 100;
    public int height = 100;

    public float alpha { get { return color.a; } set { color.a = value; } }

    public virtual void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
    public string text;
}

public class UISprite : UIWidget
{
    public string spriteName;
}

public class UITexture : UIWidget
{
    public Texture mainTexture;

    public override void MakePixelPerfect()
    {
        if (mainTexture != null) { width = mainTexture.width; height = mainTexture.height; }
    }
}

public class UIPanel : MonoBehaviour
{
    public float alpha = 1f;
}

public class UIGrid : MonoBehaviour
{
    public float cellWidth = 200f;
    public float cellHeight = 200f;
}

/// <summary>A button; eventReceiver and functionName name the handler its click calls (the scene names them).</summary>
public class UIButton : MonoBehaviour
{
    public bool isEnabled = true;
    public Color defaultColor = Color.white;
    public GameObject eventReceiver;
    public string functionName;
}

public class UISlider : MonoBehaviour
{
    public float value;
}

/// <summary>A toggle; notifying calls eventReceiver's functionName with (value) or (this toggle's object, value).</summary>
public class UIToggle : MonoBehaviour
{
    public bool value;
    public GameObject eventReceiver;
    public string functionName;

    public void Set(bool state) { Set(state, true); }

    public void Set(bool state, bool notify)
    {
        value = state;
        if (!notify || eventReceiver == null || string.IsNullOrEmpty(functionName)) return;
        foreach (var c in eventReceiver.GetComponents<MonoBehaviour>())
            if (Messages.Call(c, functionName, value) || Messages.Call(c, functionName, gameObject, value)) return;
    }
}

public class UICenterOnChild : MonoBehaviour
{
    public delegate void OnCenterCallback(GameObject centeredObject);

    public OnCenterCallback onCenter;

    public GameObject centeredObject { get; private set; }

    public void CenterOn(Transform target)
    {
        centeredObject = target.gameObject;
        if (onCenter != null) onCenter(centeredObject);
    }
}

/// <summary>Clicking centres this object in its parent's UICenterOnChild.</summary>
public class UICenterOnClick : MonoBehaviour
{
    public void OnClick()
    {
        UICenterOnChild center = transform.parent != null ? transform.parent.GetComponent<UICenterOnChild>() : null;
        if (center != null) center.CenterOn(transform);
    }
}

public class TweenScale : MonoBehaviour
{
    public Vector3 to;

    /// <summary>Scales go to scale (the tween is finished at once).</summary>
    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        TweenScale tween = go.GetComponent<TweenScale>() ?? go.AddComponent<TweenScale>();
        tween.to = scale;
        go.transform.localScale = scale;
        return tween;
    }
}

public class AnimatedAlpha : MonoBehaviour
{
    public float alpha = 1f;
}
