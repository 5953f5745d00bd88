/*
 * Tints UI graphics with a vertical colour blend. ModifyMesh copies the triangle stream out of the
 * VertexHelper, and ModifyVertices finds the lowest and highest vertex y and recolours every
 * vertex by its height in that span. The altered stream then replaces the mesh.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("UI/Effects/Gradient")]
public class Gradient : BaseMeshEffect
{
	[SerializeField]
	private Color32 topColor = Color.white;

	[SerializeField]
	private Color32 bottomColor = Color.black;

	public override void ModifyMesh(VertexHelper vh)
	{
		if (!IsActive())
		{
			return;
		}
		List<UIVertex> list = new List<UIVertex>();
		vh.GetUIVertexStream(list);
		ModifyVertices(list);
		vh.Clear();
		vh.AddUIVertexTriangleStream(list);
	}

	public void ModifyVertices(List<UIVertex> vertexList)
	{
		if (!IsActive())
		{
			return;
		}
		// Min starts at float.MaxValue and max at its negative, so the first vertex sets both.
		float num = 3.40282347E+38f;
		float num2 = -3.40282347E+38f;
		for (int i = 0; i < vertexList.Count; i++)
		{
			UIVertex value = vertexList[i];
			float y = value.position.y;
			if (y > num2)
			{
				num2 = y;
			}
			if (y < num)
			{
				num = y;
			}
		}
		float num3 = num2 - num;
		for (int j = 0; j < vertexList.Count; j++)
		{
			UIVertex value2 = vertexList[j];
			// t is the vertex's share of the height span: with y running from -10 to 30, a vertex
			// at y=10 gets 0.5 and so the midpoint colour, which then multiplies the vertex's
			// existing colour channel by channel.
			Color color = (Color)value2.color * (Color)Color32.Lerp(bottomColor, topColor, (float)(value2.position.y - num) / num3);
			value2.color = new Color32((byte)(color.r * 255f), (byte)(color.g * 255f), (byte)(color.b * 255f), (byte)(color.a * 255f));
			vertexList[j] = value2;
		}
	}
}
