/*
 * Real roots of a quadratic equation; Length tells how many Value fields hold roots.
 */
using UnityEngine;

public class MathUtils {

	/// <summary>
	/// 2次方程式の解
	/// https://ja.wikipedia.org/wiki/解_(代数学)
	/// </summary>
	public static QuadraticFormulaResult CalcQuadraticFormula(float a, float b, float c) {
		// Example: a=1, b=-3, c=2 gives d=1, so the roots are 2 and 1. A negative d returns Length
		// 0.
		float d = (b * b) - (4 * a * c);// 判別式
		if (d < 0) {
			// 解無し
			return new QuadraticFormulaResult();
		} else if (d == 0) {
			// 頂点のみ
			float ret = -b / (2 * a);
			return new QuadraticFormulaResult(ret);
		} else {
			float v = Mathf.Sqrt(d);
			float a2 = 2 * a;
			float ret1 = (-b + v) / a2;
			float ret2 = (-b - v) / a2;
			return new QuadraticFormulaResult(ret1, ret2);
		}
	}

	/// <summary>
	/// Default construction (no roots) has Length 0. One-root results leave Value2 at 0.
	/// </summary>
	public struct QuadraticFormulaResult {
		public int Length;
		public float Value1;
		public float Value2;
		public QuadraticFormulaResult(float value1) {
			this.Length = 1;
			this.Value1 = value1;
			this.Value2 = 0.0f;
		}
		public QuadraticFormulaResult(float value1, float value2) {
			this.Length = 2;
			this.Value1 = value1;
			this.Value2 = value2;
		}
	}
}
