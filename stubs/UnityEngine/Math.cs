// Stand-in for the Unity engine (UnityEngine): vectors, quaternions, matrices, Mathf, Color, Rect, Random.
using System;
using NumericsMatrix = System.Numerics.Matrix4x4;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static Vector2 zero
		{
			get
			{
				return new Vector2(0, 0);
			}
		}

		public float magnitude
		{
			get
			{
				return MathF.Sqrt(x * x + y * y);
			}
		}

		public static Vector2 operator +(Vector2 pLeft, Vector2 pRight)
		{
			return new Vector2(pLeft.x + pRight.x, pLeft.y + pRight.y);
		}

		public static Vector2 operator -(Vector2 pLeft, Vector2 pRight)
		{
			return new Vector2(pLeft.x - pRight.x, pLeft.y - pRight.y);
		}

		public static Vector2 operator *(Vector2 pVector, float pFactor)
		{
			return new Vector2(pVector.x * pFactor, pVector.y * pFactor);
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero
		{
			get
			{
				return new Vector3(0, 0, 0);
			}
		}

		public static Vector3 one
		{
			get
			{
				return new Vector3(1, 1, 1);
			}
		}

		public static Vector3 up
		{
			get
			{
				return new Vector3(0, 1, 0);
			}
		}

		public static Vector3 forward
		{
			get
			{
				return new Vector3(0, 0, 1);
			}
		}

		public static Vector3 right
		{
			get
			{
				return new Vector3(1, 0, 0);
			}
		}

		public float magnitude
		{
			get
			{
				return MathF.Sqrt(x * x + y * y + z * z);
			}
		}

		public float sqrMagnitude
		{
			get
			{
				return x * x + y * y + z * z;
			}
		}

		public Vector3 normalized
		{
			get
			{
				float length = magnitude;
				return length > 1e-5f ? this / length : zero;
			}
		}

		public static Vector3 operator +(Vector3 pLeft, Vector3 pRight)
		{
			return new Vector3(pLeft.x + pRight.x, pLeft.y + pRight.y, pLeft.z + pRight.z);
		}

		public static Vector3 operator -(Vector3 pLeft, Vector3 pRight)
		{
			return new Vector3(pLeft.x - pRight.x, pLeft.y - pRight.y, pLeft.z - pRight.z);
		}

		public static Vector3 operator -(Vector3 pVector)
		{
			return new Vector3(-pVector.x, -pVector.y, -pVector.z);
		}

		public static Vector3 operator *(Vector3 pVector, float pFactor)
		{
			return new Vector3(pVector.x * pFactor, pVector.y * pFactor, pVector.z * pFactor);
		}

		public static Vector3 operator *(float pFactor, Vector3 pVector)
		{
			return pVector * pFactor;
		}

		public static Vector3 operator /(Vector3 pVector, float pDivisor)
		{
			return new Vector3(pVector.x / pDivisor, pVector.y / pDivisor, pVector.z / pDivisor);
		}

		public static bool operator ==(Vector3 pLeft, Vector3 pRight)
		{
			// Vectors within a squared distance of 1e-9 count as equal here. Unity's operator uses
			// a squared tolerance of about 1e-10, so this stub accepts slightly larger
			// differences.
			return (pLeft - pRight).sqrMagnitude < 1e-9f;
		}

		public static bool operator !=(Vector3 pLeft, Vector3 pRight)
		{
			return !(pLeft == pRight);
		}

		public static Vector3 Scale(Vector3 pLeft, Vector3 pRight)
		{
			return new Vector3(pLeft.x * pRight.x, pLeft.y * pRight.y, pLeft.z * pRight.z);
		}

		public static float Dot(Vector3 pLeft, Vector3 pRight)
		{
			return pLeft.x * pRight.x + pLeft.y * pRight.y + pLeft.z * pRight.z;
		}

		public static Vector3 Cross(Vector3 pLeft, Vector3 pRight)
		{
			return new Vector3(pLeft.y * pRight.z - pLeft.z * pRight.y, pLeft.z * pRight.x - pLeft.x * pRight.z, pLeft.x * pRight.y - pLeft.y * pRight.x);
		}

		public static float Distance(Vector3 pFrom, Vector3 pTo)
		{
			return (pFrom - pTo).magnitude;
		}

		public static Vector3 Lerp(Vector3 pFrom, Vector3 pTo, float t)
		{
			t = Mathf.Clamp01(t);
			return pFrom + (pTo - pFrom) * t;
		}

		public static float Angle(Vector3 pFrom, Vector3 pTo)
		{
			// A zero-length argument normalizes to zero here, giving a dot of 0 and an angle of 90
			// degrees. Unity returns 0 when either vector is near zero length.
			return MathF.Acos(Mathf.Clamp(Dot(pFrom.normalized, pTo.normalized), -1, 1)) * Mathf.Rad2Deg;
		}

		public override bool Equals(object pOther)
		{
			// Equals uses the tolerant == here, while Unity's Equals(object) compares the
			// components exactly, so two near-equal vectors are Equal in this stub but not in
			// Unity.
			return pOther is Vector3 && (Vector3)pOther == this;
		}

		public override int GetHashCode()
		{
			return HashCode.Combine(x, y, z);
		}
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity
		{
			get
			{
				return new Quaternion(0, 0, 0, 1);
			}
		}

		public static Quaternion operator *(Quaternion pLeft, Quaternion pRight)
		{
			return new Quaternion(
				pLeft.w * pRight.x + pLeft.x * pRight.w + pLeft.y * pRight.z - pLeft.z * pRight.y,
				pLeft.w * pRight.y + pLeft.y * pRight.w + pLeft.z * pRight.x - pLeft.x * pRight.z,
				pLeft.w * pRight.z + pLeft.z * pRight.w + pLeft.x * pRight.y - pLeft.y * pRight.x,
				pLeft.w * pRight.w - pLeft.x * pRight.x - pLeft.y * pRight.y - pLeft.z * pRight.z);
		}

		public static Vector3 operator *(Quaternion pRotation, Vector3 pPoint)
		{
			Vector3 axis = new Vector3(pRotation.x, pRotation.y, pRotation.z);
			Vector3 twice = 2 * Vector3.Cross(axis, pPoint);
			return pPoint + pRotation.w * twice + Vector3.Cross(axis, twice);
		}

		public static float Dot(Quaternion pLeft, Quaternion pRight)
		{
			return pLeft.x * pRight.x + pLeft.y * pRight.y + pLeft.z * pRight.z + pLeft.w * pRight.w;
		}

		public static Quaternion Inverse(Quaternion pRotation)
		{
			return new Quaternion(-pRotation.x, -pRotation.y, -pRotation.z, pRotation.w);
		}

		public static Quaternion AngleAxis(float pDegrees, Vector3 pAxis)
		{
			Vector3 axis = pAxis.normalized * MathF.Sin(pDegrees * Mathf.Deg2Rad / 2);
			return new Quaternion(axis.x, axis.y, axis.z, MathF.Cos(pDegrees * Mathf.Deg2Rad / 2));
		}

		public static Quaternion Euler(float x, float y, float z)
		{
			return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
		}

		public Vector3 eulerAngles
		{
			get
			{
				Vector3 forward = this * Vector3.forward;
				Vector3 up = this * Vector3.up;
				Vector3 right = this * Vector3.right;
				float pitch = MathF.Asin(Mathf.Clamp(-forward.y, -1, 1));
				float yaw;
				float roll;
				if (MathF.Abs(forward.y) < 0.99999f)
				{
					yaw = MathF.Atan2(forward.x, forward.z);
					roll = MathF.Atan2(right.y, up.y);
				}
				else
				{
					yaw = MathF.Atan2(-right.z, right.x);
					roll = 0;
				}
				return new Vector3(Mathf.Repeat(pitch * Mathf.Rad2Deg, 360), Mathf.Repeat(yaw * Mathf.Rad2Deg, 360), Mathf.Repeat(roll * Mathf.Rad2Deg, 360));
			}
		}

		public static Quaternion LookRotation(Vector3 pForward, Vector3 pUp)
		{
			Vector3 forward = pForward.normalized;
			if (forward == Vector3.zero)
				return identity;
			Vector3 right = Vector3.Cross(pUp, forward).normalized;
			if (right == Vector3.zero)
				right = Vector3.Cross(MathF.Abs(forward.x) < 0.9f ? Vector3.right : Vector3.forward, forward).normalized;
			return FromAxes(right, Vector3.Cross(forward, right), forward);
		}

		static Quaternion FromAxes(Vector3 pRight, Vector3 pUp, Vector3 pForward)
		{
			float trace = pRight.x + pUp.y + pForward.z;
			float size;
			if (trace > 0)
			{
				size = MathF.Sqrt(trace + 1) * 2;
				return new Quaternion((pUp.z - pForward.y) / size, (pForward.x - pRight.z) / size, (pRight.y - pUp.x) / size, size / 4);
			}
			if (pRight.x > pUp.y && pRight.x > pForward.z)
			{
				size = MathF.Sqrt(1 + pRight.x - pUp.y - pForward.z) * 2;
				return new Quaternion(size / 4, (pUp.x + pRight.y) / size, (pForward.x + pRight.z) / size, (pUp.z - pForward.y) / size);
			}
			if (pUp.y > pForward.z)
			{
				size = MathF.Sqrt(1 + pUp.y - pRight.x - pForward.z) * 2;
				return new Quaternion((pUp.x + pRight.y) / size, size / 4, (pForward.y + pUp.z) / size, (pForward.x - pRight.z) / size);
			}
			size = MathF.Sqrt(1 + pForward.z - pRight.x - pUp.y) * 2;
			return new Quaternion((pForward.x + pRight.z) / size, (pForward.y + pUp.z) / size, size / 4, (pRight.y - pUp.x) / size);
		}

		Quaternion Normalized()
		{
			float length = MathF.Sqrt(Dot(this, this));
			return new Quaternion(x / length, y / length, z / length, w / length);
		}

		public static Quaternion Lerp(Quaternion pFrom, Quaternion pTo, float t)
		{
			t = Mathf.Clamp01(t);
			if (Dot(pFrom, pTo) < 0)
				pTo = new Quaternion(-pTo.x, -pTo.y, -pTo.z, -pTo.w);
			return new Quaternion(pFrom.x + (pTo.x - pFrom.x) * t, pFrom.y + (pTo.y - pFrom.y) * t, pFrom.z + (pTo.z - pFrom.z) * t, pFrom.w + (pTo.w - pFrom.w) * t).Normalized();
		}
	}

	public struct Matrix4x4
	{
		NumericsMatrix _matrix;

		Matrix4x4(NumericsMatrix pMatrix)
		{
			_matrix = pMatrix;
		}

		public float this[int pRow, int pColumn]
		{
			get
			{
				return _matrix[pRow, pColumn];
			}
			set
			{
				_matrix[pRow, pColumn] = value;
			}
		}

		public static Matrix4x4 identity
		{
			get
			{
				return new Matrix4x4(NumericsMatrix.Identity);
			}
		}

		public static Matrix4x4 operator *(Matrix4x4 pLeft, Matrix4x4 pRight)
		{
			return new Matrix4x4(pLeft._matrix * pRight._matrix);
		}

		public Matrix4x4 inverse
		{
			get
			{
				NumericsMatrix inverted;
				if (NumericsMatrix.Invert(_matrix, out inverted))
					return new Matrix4x4(inverted);
				return new Matrix4x4();
			}
		}

		public Vector3 MultiplyPoint3x4(Vector3 pPoint)
		{
			NumericsMatrix matrix = _matrix;
			return new Vector3(matrix.M11 * pPoint.x + matrix.M12 * pPoint.y + matrix.M13 * pPoint.z + matrix.M14,
				matrix.M21 * pPoint.x + matrix.M22 * pPoint.y + matrix.M23 * pPoint.z + matrix.M24,
				matrix.M31 * pPoint.x + matrix.M32 * pPoint.y + matrix.M33 * pPoint.z + matrix.M34);
		}

		public static Matrix4x4 TRS(Vector3 pPosition, Quaternion pRotation, Vector3 pScale)
		{
			Vector3 right = pRotation * new Vector3(pScale.x, 0, 0);
			Vector3 up = pRotation * new Vector3(0, pScale.y, 0);
			Vector3 forward = pRotation * new Vector3(0, 0, pScale.z);
			return new Matrix4x4(new NumericsMatrix(right.x, up.x, forward.x, pPosition.x, right.y, up.y, forward.y, pPosition.y, right.z, up.z, forward.z, pPosition.z, 0, 0, 0, 1));
		}

		public static Matrix4x4 Scale(Vector3 pScale)
		{
			return TRS(Vector3.zero, Quaternion.identity, pScale);
		}
	}

	public static class Mathf
	{
		public const float PI = MathF.PI;
		public const float Deg2Rad = MathF.PI / 180;
		public const float Rad2Deg = 180 / MathF.PI;

		public static float Sin(float pValue)
		{
			return MathF.Sin(pValue);
		}

		public static float Cos(float pValue)
		{
			return MathF.Cos(pValue);
		}

		public static float Abs(float pValue)
		{
			return MathF.Abs(pValue);
		}

		public static int Max(int pLeft, int pRight)
		{
			return pLeft > pRight ? pLeft : pRight;
		}

		public static float Clamp(float pValue, float pMin, float pMax)
		{
			return pValue < pMin ? pMin : pValue > pMax ? pMax : pValue;
		}

		public static float Clamp01(float pValue)
		{
			return Clamp(pValue, 0, 1);
		}

		public static float Lerp(float pFrom, float pTo, float t)
		{
			return pFrom + (pTo - pFrom) * Clamp01(t);
		}

		public static float Repeat(float t, float pLength)
		{
			// Unity clamps this result to the range 0 to pLength. This stub returns the raw
			// difference, so float rounding can leave it slightly outside that range.
			return t - MathF.Floor(t / pLength) * pLength;
		}

		public static int RoundToInt(float pValue)
		{
			return (int)Math.Round(pValue, MidpointRounding.ToEven);
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float pRed, float pGreen, float pBlue, float pAlpha)
		{
			r = pRed;
			g = pGreen;
			b = pBlue;
			a = pAlpha;
		}

		public Color(float pRed, float pGreen, float pBlue) : this(pRed, pGreen, pBlue, 1)
		{
		}

		public static Color white
		{
			get
			{
				return new Color(1, 1, 1);
			}
		}

		public static Color yellow
		{
			get
			{
				return new Color(1, 0.92156863f, 0.015686275f);
			}
		}

		public static Color operator *(Color pColor, float pFactor)
		{
			return new Color(pColor.r * pFactor, pColor.g * pFactor, pColor.b * pFactor, pColor.a * pFactor);
		}

		public static Color Lerp(Color pFrom, Color pTo, float t)
		{
			t = Mathf.Clamp01(t);
			return new Color(pFrom.r + (pTo.r - pFrom.r) * t, pFrom.g + (pTo.g - pFrom.g) * t, pFrom.b + (pTo.b - pFrom.b) * t, pFrom.a + (pTo.a - pFrom.a) * t);
		}
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float pWidth, float pHeight)
		{
			this.x = x;
			this.y = y;
			width = pWidth;
			height = pHeight;
		}

		public static bool operator ==(Rect pLeft, Rect pRight)
		{
			return pLeft.x == pRight.x && pLeft.y == pRight.y && pLeft.width == pRight.width && pLeft.height == pRight.height;
		}

		public static bool operator !=(Rect pLeft, Rect pRight)
		{
			return !(pLeft == pRight);
		}

		public override bool Equals(object pOther)
		{
			return pOther is Rect && (Rect)pOther == this;
		}

		public override int GetHashCode()
		{
			return HashCode.Combine(x, y, width, height);
		}
	}

	public static class Random
	{
		static System.Random _random = new System.Random();

		public static int Range(int pMin, int pMax)
		{
			return pMax <= pMin ? pMin : _random.Next(pMin, pMax);
		}
	}
}
