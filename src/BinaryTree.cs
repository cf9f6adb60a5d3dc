/*
 * Builds a binary search tree over an ascending float array and returns, for a value, the index of
 * the last point not above it, or 0 for values below the first point.
 */
using UnityEngine;

public class BinaryTree {

	public BinaryTree leftNode, rightNode;

	private float val;
	private int offset;

	public BinaryTree (float[] points) {
		Setup (points);
	}
	public BinaryTree (float[] points, int offset) {
		this.offset = offset;
		Setup (points);
	}

	private void Setup (float[] points) {
		if (points.Length > 1) {
			int splitLength = points.Length / 2;
			int leftOverFlow = (int) Mathf.Ceil((float)points.Length / 2);
			float[] pL = new float[leftOverFlow];
			float[] pR = new float[splitLength];
			for (int i = 0; i < splitLength; i++) pR[i] = points[i];
			for (int i = 0; i < leftOverFlow; i++) pL[i] = points[splitLength + i];

			// The split key is the first value of the upper half; for example, [0,10,20] splits at
			// 10, and FindPoint(15) then returns 1.
			val = pL[0];

			leftNode = new BinaryTree (pR, offset);
			rightNode = new BinaryTree (pL, offset + splitLength);
		}
	}

	public int FindPoint (float p) {
		if (leftNode != null) {
			if (p < val)
				return leftNode.FindPoint(p);
			else return rightNode.FindPoint(p);
		} else return offset;
	}
}
