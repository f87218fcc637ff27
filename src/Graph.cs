using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Line graph of a record's latest scores. pointObj[i] marks score i, spread evenly over
/// GRAPH_WIDTH; lineObj[i] joins point i to point i + 1 (a line one unit long from its own origin,
/// stretched along x and turned). The best shown score sits at GRAPH_HEIGHT, zero at the bottom.
/// </summary>
public class Graph : MonoBehaviour
{
	private const float GRAPH_WIDTH = 600f;
	private const float GRAPH_HEIGHT = 200f;

	public GameObject[] pointObj;
	public GameObject[] lineObj;

	public void ShowGraph(List<int> scores)
	{
		int best = 0;
		foreach (int score in scores)
		{
			if (score > best)
				best = score;
		}

		float gap = GRAPH_WIDTH / (pointObj.Length - 1);
		Vector3 prev = Vector3.zero;

		for (int i = 0; i < scores.Count; i++)
		{
			float y = (best > 0) ? GRAPH_HEIGHT * scores[i] / best : 0;
			Vector3 pos = new Vector3(gap * i, y, 0);

			pointObj[i].SetActive(true);
			pointObj[i].transform.localPosition = pos;

			if (i > 0)
			{
				Vector3 dir = pos - prev;
				GameObject line = lineObj[i - 1];
				line.SetActive(true);
				line.transform.localPosition = prev;
				line.transform.eulerAngles = new Vector3(0, 0, Mathf.Atan(dir.y / dir.x) * Mathf.Rad2Deg);
				line.transform.localScale = new Vector3(dir.magnitude, 1, 1);
			}

			prev = pos;
		}
	}
}
