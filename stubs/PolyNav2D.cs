// Stand-in for the PolyNav2D path-finding plug-in: A* on a grid of small cells that goes around
// every solid collider on the Wall and Object layers.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PolyNav2D : MonoBehaviour
{
	public static PolyNav2D current;
	const float cell = 0.25f;
	const float margin = 5;

	void Awake()
	{
		current = this;
	}

	// Calls back at once with start, the turning points and end, or an empty list where end can't be reached.
	public void FindPath(Vector2 start, Vector2 end, Action<List<Vector2>> callback)
	{
		int mask = 1 << LayerMask.NameToLayer("Wall") | 1 << LayerMask.NameToLayer("Object");
		List<Collider2D> walls = FindObjectsOfType(typeof(Collider2D)).Cast<Collider2D>()
			.Where(c => c.enabled && !c.isTrigger && (mask & 1 << c.gameObject.layer) != 0).ToList();
		Func<Vector2, bool> blocked = p => walls.Any(c => Vector2.Distance(c.Closest(p), p) < cell);
		if (walls.Any(c => c.Closest(end) == end))
		{
			callback(new List<Vector2>());
			return;
		}

		var origin = new Vector2(Math.Min(start.x, end.x) - margin, Math.Min(start.y, end.y) - margin);
		int w = (int)((Math.Abs(start.x - end.x) + 2 * margin) / cell) + 1, h = (int)((Math.Abs(start.y - end.y) + 2 * margin) / cell) + 1;
		Func<Vector2, (int, int)> toCell = p => ((int)Math.Round((p.x - origin.x) / cell), (int)Math.Round((p.y - origin.y) / cell));
		Func<(int, int), Vector2> toWorld = c => origin + new Vector2(c.Item1, c.Item2) * cell;
		(int, int) from = toCell(start), to = toCell(end);
		var free = new bool[w, h];
		for (int x = 0; x < w; x++)
			for (int y = 0; y < h; y++)
				free[x, y] = (x, y) == from || (x, y) == to || !blocked(toWorld((x, y)));

		var cost = new Dictionary<(int, int), float> { { from, 0 } };
		var came = new Dictionary<(int, int), (int, int)>();
		var open = new PriorityQueue<(int, int), float>();
		open.Enqueue(from, 0);
		while (open.Count > 0 && !came.ContainsKey(to) && from != to)
		{
			(int x, int y) c = open.Dequeue();
			for (int dx = -1; dx <= 1; dx++)
				for (int dy = -1; dy <= 1; dy++)
				{
					(int x, int y) n = (c.x + dx, c.y + dy);
					if (n.x < 0 || n.y < 0 || n.x >= w || n.y >= h || !free[n.x, n.y] || !free[c.x, n.y] || !free[n.x, c.y])
						continue;
					float g = cost[c] + (float)Math.Sqrt(dx * dx + dy * dy);
					if (cost.ContainsKey(n) && cost[n] <= g)
						continue;
					cost[n] = g;
					came[n] = c;
					open.Enqueue(n, g + Vector2.Distance(toWorld(n), end));
				}
		}
		if (from != to && !came.ContainsKey(to))
		{
			callback(new List<Vector2>());
			return;
		}

		var cells = new List<Vector2> { end };
		for ((int, int) c = to; c != from; c = came[c])
			cells.Insert(0, toWorld(came[c]));
		cells[0] = start;
		// Keeps only the turning points: from each point, the furthest one in plain sight.
		var path = new List<Vector2> { start };
		for (int i = 0; i < cells.Count - 1;)
		{
			int j = cells.Count - 1;
			while (j > i + 1 && !Clear(path[path.Count - 1], cells[j], blocked))
				j--;
			path.Add(cells[j]);
			i = j;
		}
		callback(path);
	}

	static bool Clear(Vector2 a, Vector2 b, Func<Vector2, bool> blocked)
	{
		int steps = (int)(Vector2.Distance(a, b) / (cell / 2)) + 1;
		for (int i = 1; i < steps; i++)
			if (blocked(a + (b - a) * ((float)i / steps)))
				return false;
		return true;
	}
}
