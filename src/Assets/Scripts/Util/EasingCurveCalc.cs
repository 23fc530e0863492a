/*
 * Maps progress from 0 to 1 onto a value from start to end along quadratic or sine curves.
 */
using System;

// 이징 함수 (start -> end, value 0~1)
public static class EasingCurveCalc
{
	public static float easeInQuad(float start, float end, float value)
	{
		end -= start;
		return end * value * value + start;
	}

	public static float easeInSine(float start, float end, float value)
	{
		end -= start;
		// At value 0 the cosine is 1, which gives start; at value 1 it is 0, which gives end.
		return -end * MathF.Cos(value * (MathF.PI / 2f)) + end + start;
	}

	public static float easeOutSine(float start, float end, float value)
	{
		end -= start;
		return end * MathF.Sin(value * (MathF.PI / 2f)) + start;
	}
}
