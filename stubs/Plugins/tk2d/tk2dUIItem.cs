// Stand-in for 2D Toolkit (tk2d): the UI item that raises press and click events.
using System;
using UnityEngine;

public class tk2dUIItem : MonoBehaviour
{
	public event Action OnDown, OnUp, OnClick;
	public event Action<tk2dUIItem> OnDownUIItem, OnUpUIItem, OnClickUIItem;

	// Driver/test hook: a tap on this item (down, up, click); ignored when disabled or inactive,
	// or when its collider (the tap's target) is disabled.
	public bool SimulateClick()
	{
		Collider hit = GetComponent<Collider>();
		if (!enabled || !gameObject.activeInHierarchy || (hit != null && !hit.enabled)) return false;
		if (OnDown != null) OnDown();
		if (OnDownUIItem != null) OnDownUIItem(this);
		if (OnUp != null) OnUp();
		if (OnUpUIItem != null) OnUpUIItem(this);
		if (OnClick != null) OnClick();
		if (OnClickUIItem != null) OnClickUIItem(this);
		return true;
	}
}
