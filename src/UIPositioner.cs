/*
 * Static UI helper that `Init` must set up before use. `Init` records scale factors against a
 * 1280x720 reference, the HUD canvas, and a new world UI container.
 * `GetRectTransformPositionAndSize` converts a `RectTransform` into a screen position and size.
 * For a stretched axis, it walks up the parents with `GetParentSize` until it finds fixed anchors.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public static class UIPositioner
{
	public static Transform HUDCanvas
	{
		get;
		private set;
	}
	public static Transform WorldUIPositioner
	{
		get;
		private set;
	}

	public static float HeightFactor
	{
		get;
		private set;
	}

	public static float WidthFactor
	{
		get;
		private set;
	}

	public static void Init()
	{
		// For a 1920x1080 screen, both factors are 1.5.
		HeightFactor = Screen.height / 720f;
		WidthFactor = Screen.width / 1280f;

		// `GameObject.Find` only finds active objects, so an active object named `HUD` must exist
		// when `Init` runs.
		HUDCanvas = GameObject.Find("HUD").transform;
		WorldUIPositioner = new GameObject("WorldUIContainer").transform;
	}

	public struct RectInfo
	{
		public Vector2 Size;
		public Vector2 ScreenPos;
	}

	public static RectInfo GetRectTransformPositionAndSize(RectTransform target)
	{
		Vector2 size = target.sizeDelta;
		Vector2 addition = new Vector2(0, 0);

		// When the anchors differ the axis stretches and `sizeDelta` is relative to the parent, so
		// the size is taken from the first ancestor with fixed anchors instead.
		if (!Mathf.Approximately(target.anchorMin.x, target.anchorMax.x))
		{
			var sizeChange = GetParentSize(target, true, target.sizeDelta.x / 2);
			size.x = sizeChange.Parameter;
			addition.x = sizeChange.Offset;
		}

		if (!Mathf.Approximately(target.anchorMin.y, target.anchorMax.y))
		{
			var sizeChange = GetParentSize(target, false, target.sizeDelta.y / 2);
			size.y = sizeChange.Parameter;
			addition.y = sizeChange.Offset;
		}

		// Moves from the pivot to the rect's centre. A pivot of 0.5 gives no shift; a pivot of 0
		// with a width of 100 and `HeightFactor` 1 gives +50.
		Vector2 pivotDelta = new Vector2(size.x * (0.5f - target.pivot.x) * HeightFactor + addition.x, size.y * (0.5f - target.pivot.y) * HeightFactor + addition.y);
		// The position is converted into the HUD canvas's local space, scaled by `HeightFactor`,
		// then shifted by half the screen size.
		Vector3 posCanvasSpace = HUDCanvas.InverseTransformPoint(target.transform.position) * HeightFactor + new Vector3(Screen.width / 2, Screen.height / 2);

		RectInfo ret = new RectInfo();
		ret.ScreenPos = new Vector2(posCanvasSpace.x + pivotDelta.x, posCanvasSpace.y + pivotDelta.y);
		ret.Size = size;
		return ret;
	}

	private struct SizeChange
	{
		public float Parameter;
		public float Offset;
	}

	private static SizeChange GetParentSize(RectTransform currentRect, bool isX, float currentSizeChange)
	{
		var parent = currentRect.parent;
		// Both error paths return a zeroed `SizeChange`, so the caller gets a size and offset of 0
		// for that axis.
		if (parent == null)
		{
			Debug.LogError("No more parents but correct status not found");
			return new SizeChange();
		}

		var parentRect = parent.GetComponent<RectTransform>();
		if (parentRect == null)
		{
			Debug.LogError("Parent withoutout a recttransform component");
			return new SizeChange();
		}

		if (isX)
		{
			// Each stretched ancestor adds half its `sizeDelta` to the offset and the walk
			// continues. Example: the target's `sizeDelta.x` is -20, so the offset starts at -10.
			// A stretched parent with 0 keeps it at -10. A fixed-width grandparent of 400 then
			// returns size 400 and offset -10.
			if (!Mathf.Approximately(parentRect.anchorMin.x, parentRect.anchorMax.x))
			{
				currentSizeChange += parentRect.sizeDelta.x / 2;
				return GetParentSize(parentRect, true, currentSizeChange);
			}

			return new SizeChange() { Parameter = parentRect.sizeDelta.x, Offset = currentSizeChange };
		}
		else
		{
			if (!Mathf.Approximately(parentRect.anchorMin.y, parentRect.anchorMax.y))
			{
				currentSizeChange += parentRect.sizeDelta.y / 2;
				return GetParentSize(parentRect, false, currentSizeChange);
			}

			return new SizeChange() { Parameter = parentRect.sizeDelta.y, Offset = currentSizeChange };
		}
	}
}
