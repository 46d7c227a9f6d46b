// Stand-in for NGUI, the UI plug-in the scripts use: only the members they call. Its widgets draw nothing here;
// the console host prints what they hold.
using System;
using UnityEngine;

public class UILabel : MonoBehaviour
{
    public string text = "";
}

public class UISprite : MonoBehaviour
{
    public string spriteName;
}

public class UI2DSprite : MonoBehaviour
{
    public Sprite nextSprite;
}

public class UI2DSpriteAnimation : MonoBehaviour
{
    public Sprite[] frames;
}

/// <summary>Moves its object's localPosition to a target over a duration of scaled time, then calls onFinished.</summary>
public class TweenPosition : MonoBehaviour
{
    public Action onFinished;
    Vector3 from, to;
    float duration, elapsed;

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        TweenPosition tween = go.GetComponent<TweenPosition>() ?? go.AddComponent<TweenPosition>();
        tween.from = go.transform.localPosition;
        tween.to = pos;
        tween.duration = duration;
        tween.elapsed = 0;
        tween.enabled = true;
        return tween;
    }

    void Update()
    {
        elapsed = Math.Min(elapsed + Time.deltaTime, duration);
        transform.localPosition = from + (to - from) * (elapsed / duration);
        if (elapsed < duration) return;
        enabled = false;
        if (onFinished != null) onFinished();
    }
}

public static class NGUITools
{
    /// <summary>A copy of the prefab under parent, at local position zero.</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = GameObject.Instantiate(prefab);
        go.transform.parent = parent.transform;
        go.transform.localPosition = new Vector3(0, 0);
        return go;
    }
}

public class UIGrid : MonoBehaviour
{
    const float cellHeight = 40;

    /// <summary>Lays the active children out in a column, in order.</summary>
    public void Reposition()
    {
        int row = 0;
        foreach (Transform child in transform)
        {
            if (child.gameObject.activeSelf) child.localPosition = new Vector3(0, -cellHeight * row++);
        }
    }
}

public class UIScrollView : MonoBehaviour
{
    /// <summary>Puts the content back at the start.</summary>
    public void ResetPosition()
    {
        foreach (Transform child in transform) child.localPosition = new Vector3(0, 0);
    }
}
