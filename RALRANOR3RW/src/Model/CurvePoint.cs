/*
 * Holds one x/y sample of a curve, fixed after construction because both setters are private, and
 * gives it value equality over both coordinates. It also offers the straight-line distance to
 * another point and a cosine-eased point between two points at a chosen x.
 */
using System;

namespace RALRANOR_3RW.Model
{
	/// <summary>
	/// Point used as part of the Curve Mathematical model.
	/// </summary>
	[Serializable]
	public class CurvePoint
	{
		public double XValue { get; private set; }

		public double YValue { get; private set; }

		public CurvePoint(double xValue, double yValue)
		{
			this.XValue = xValue;
			this.YValue = yValue;
		}

		/// <summary>
		/// Each read builds a new point with both coordinates NaN; since double.Equals treats NaN
		/// as equal to NaN, two such points compare equal.
		/// </summary>
		public static CurvePoint Empty
		{
			get
			{
				return new CurvePoint(double.NaN, double.NaN);
			}
		}

		/// <summary>
		/// This is computed as distance = &#8730;&#8721;(xValue<sub>2</sub>-xValue<sub>1</sub>))<sup>2</sup> + (yValue<sub>2</sub> - yValue<sub>1</sub>)<sup>2</sup>
		/// </summary>
		public double DistanceFrom(CurvePoint targetPoint)
		{
			return Math.Sqrt(
				Math.Pow(targetPoint.XValue - this.XValue, 2) + Math.Pow(targetPoint.YValue - this.YValue, 2));
		}

		/// <summary>
		/// Scales x's share of the span to 0..π and eases it with (1 - cos)/2; at the midpoint the
		/// weight is 0.5, so y is the mean of both ends. Equal end x values give a NaN y.
		/// </summary>
		public static CurvePoint GetCosineInterpolatedPointAlongXAxis(CurvePoint initialInterpolationPoint,
			CurvePoint finalInterpolationPoint, double xValue)
		{
			double mu = ((xValue - initialInterpolationPoint.XValue) /
			             (finalInterpolationPoint.XValue - initialInterpolationPoint.XValue)) *
			            Math.PI;
			double mu2 = (1 - Math.Cos(mu)) / 2;
			double yValue = initialInterpolationPoint.YValue * (1 - mu2) + finalInterpolationPoint.YValue * mu2;
			return new CurvePoint(xValue, yValue);
		}

		private bool Equals(CurvePoint other)
		{
			if (this.YValue.Equals(other.YValue))
			{
				return this.XValue.Equals(other.XValue);
			}
			return false;
		}

		public static bool AreEqual(CurvePoint left, CurvePoint right)
		{
			return object.Equals(left, right);
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}

			if (ReferenceEquals(this, obj))
			{
				return true;
			}

			if (obj.GetType() != this.GetType())
			{
				return false;
			}

			return this.Equals((CurvePoint)obj);
		}

		public override int GetHashCode()
		{
			return (this.YValue.GetHashCode() * 397) ^ this.XValue.GetHashCode();
		}
	}
}
