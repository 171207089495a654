/*
 * Draws floor squares on three separate layers from pooled instances. An inactive square can be
 * reused, and a layer gets new squares only when it runs short.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public class FloorHighlighter : IHighlightService, IInitializable
{
    /// <summary>
    /// One pool per highlight layer, indexed 0 to 2.
    /// </summary>
    List<GameObject>[] _squresCache;

	GameObject _highlightSquarePrefab;
	GameObject _highlightsParent;

	Material _positiveMaterial;
	Material _negativeMatierial;

	public void Init()
    {
		_highlightSquarePrefab = Resources.Load<GameObject>("Prefabs/HighlightSquare");
		_positiveMaterial = Resources.Load<Material>("Prefabs/Materials/HighlightSquarePositive");
		_negativeMatierial = Resources.Load<Material>("Prefabs/Materials/HighlightSquareNegative");

		_highlightsParent = new GameObject() { name = "Highlight" };

		_squresCache = new List<GameObject>[]
		{
			new List<GameObject>(),
			new List<GameObject>(),
			new List<GameObject>()
		};
	}

	public void HighlightCollisions(Vector3 worldPos, CollisionMatrix collisionMatrix, bool[] collisions, int highlightLayer)
	{
		Vector3[] worldCollisions = collisionMatrix.GetWorldCollisionPoints(worldPos).ToArray();
		// collisions[i] is read for the i-th world point, so the flags must be at least as many as
		// the points.
		GameObject[] highlightSquares = GetHighlightSqures(worldCollisions.Length, _squresCache[highlightLayer]);

		for (int i = 0; i < worldCollisions.Length; i++)
		{
			Vector3 squrePos = worldCollisions[i];
			bool isPositive = collisions[i];

			GameObject square = highlightSquares[i];
			square.SetActive(true);
			// A blocked cell gets the negative material, a free one the positive.
			square.GetComponent<MeshRenderer>().material = isPositive ? _negativeMatierial : _positiveMaterial;
			square.transform.position = squrePos + GetOffset();
		}
	}

	public void HideHighlight(int highlightLayer)
	{
		List<GameObject> cache = _squresCache[highlightLayer];
		foreach (GameObject squre in cache)
		{
			squre.SetActive(false);
		}
	}

	public void HideNontutorialHighlight()
	{
		HideHighlight(1);
		HideHighlight(2);
	}

	public void HiglightPositions(Vector3[] worldPoses, Color color, int highlightLayer)
	{
		// Nothing is hidden first here, so squares already shown on the layer stay visible.
		GameObject[] highlightSquares = GetHighlightSqures(worldPoses.Length, _squresCache[highlightLayer]);

		for (int i = 0; i < worldPoses.Length; i++)
		{
			Vector3 squrePos = worldPoses[i];

			GameObject square = highlightSquares[i];
			square.SetActive(true);
			square.GetComponent<MeshRenderer>().material.color = color;
			square.transform.position = squrePos;
		}
	}

	GameObject[] GetHighlightSqures(int amount, List<GameObject> cache)
	{
		// Returns every inactive square plus as many new ones as needed; callers use only the
		// first amount of them.
		List<GameObject> squares = cache.Where(s => !s.activeSelf).ToList();

		int toCreate = amount - squares.Count();
		for (int i = 0; i < toCreate; i++)
		{
			GameObject square = Object.Instantiate(_highlightSquarePrefab, _highlightsParent.transform);
			
			cache.Add(square);
			squares.Add(square);
		}

		return squares.ToArray();
	}

	Vector3 GetOffset()
	{
		return Vector3.up * 0.1f;
	}
}
