// Stand-in for Vectrosity: a line that holds its points and settings; drawing does nothing.
using System;
using UnityEngine;

namespace Vectrosity
{
	public enum LineType { Continuous, Discrete }
	public enum Joins { Fill, Weld, None }

	public class VectorLine
	{
		public string name;
		public Vector3[] points3;
		public Color color;
		public Material material;
		public float lineWidth;
		public LineType lineType;
		public Joins joins;
		public float textureScale;
		public bool autoDraw3D;

		public VectorLine(string lineName, Vector3[] linePoints, Color color, Material lineMaterial, float width)
			: this(lineName, linePoints, color, lineMaterial, width, LineType.Discrete, Joins.None) { }

		public VectorLine(string lineName, Vector3[] linePoints, Color color, Material lineMaterial, float width, LineType lineType, Joins joins)
		{
			name = lineName; points3 = linePoints; this.color = color; material = lineMaterial;
			lineWidth = width; this.lineType = lineType; this.joins = joins;
		}

		// Fills points3[0..segments] with a closed circle around origin in the plane normal to upVector.
		public void MakeCircle(Vector3 origin, Vector3 upVector, float radius, int segments)
		{
			if (points3.Length < segments + 1)
			{
				Debug.LogError("VectorLine.MakeCircle: " + name + " needs " + (segments + 1) + " points");
				return;
			}
			Vector3 n = upVector.normalized;
			Vector3 u = Vector3.Cross(n, Math.Abs(n.x) < 0.9f ? Vector3.right : Vector3.up).normalized;
			Vector3 v = Vector3.Cross(n, u);
			for (int i = 0; i <= segments; i++)
			{
				double a = 2 * Math.PI * i / segments;
				points3[i] = origin + u * (radius * (float)Math.Cos(a)) + v * (radius * (float)Math.Sin(a));
			}
		}

		public void SetTextureScale(float textureScale) { this.textureScale = textureScale; }
		/// <summary>
		/// Draws nothing, unlike Vectrosity, which builds the line's mesh.
		/// </summary>
		public void Draw3D() { }
		public void Draw3DAuto() { autoDraw3D = true; }

		/// <summary>
		/// Only stops auto-drawing and clears the reference, where Vectrosity also destroys the
		/// line's object.
		/// </summary>
		public static void Destroy(ref VectorLine line)
		{
			if (line != null) line.autoDraw3D = false;
			line = null;
		}
	}
}
