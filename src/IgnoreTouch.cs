/*
 * Rejects every canvas raycast, so the element never receives touches or clicks.
 */
using UnityEngine;
using SylaRiaFramework;

public class IgnoreTouch : MonoBehaviour, ICanvasRaycastFilter {
	public bool IsRaycastLocationValid (Vector2 sp, Camera eventCamera) { return false; }
}
