using System;
using System.Collections.Generic;
using System.Linq;
using RALRANOR_3RW.Helpers;

namespace RALRANOR_3RW.Model
{
	/// <summary>
	/// Represents a mathematical curve. It can be created from a set of predefined points (types) or as a custom curve with user defined points.
	/// </summary>
	[Serializable]
	public class Curve
	{
		/// <summary>
		/// This curve is used when the starterCurrentPower is not known. It assumes that the load will require the same amount of power at any speed.
		/// </summary>
		private static readonly Curve LinearCurve = new Curve(
			CurveType.Linear, new[]
			{ new CurvePoint(0, 0), new CurvePoint(5, 5), new CurvePoint(10, 10), new CurvePoint(15, 15), new CurvePoint(20, 20), new CurvePoint(25, 25), new CurvePoint(30, 30), new CurvePoint(35, 35), new CurvePoint(40, 40), new CurvePoint(45, 45), new CurvePoint(50, 50), new CurvePoint(55, 55), new CurvePoint(60, 60), new CurvePoint(65, 65), new CurvePoint(70, 70), new CurvePoint(75, 75), new CurvePoint(80, 80), new CurvePoint(85, 85), new CurvePoint(90, 90), new CurvePoint(95, 95), new CurvePoint(100, 100) });

		/// <summary>
		/// This is used to represent the quadratic relationship between the torque and load speed. This one is not available as an option in RSSTS and 
		/// so was emitted in the PTCurve spreadsheet.
		/// </summary>
		private static readonly Curve QuadraticCurve = new Curve(
			CurveType.Quadratic, new[]
			{ new CurvePoint(0, 0), new CurvePoint(5, 0), new CurvePoint(10, 1), new CurvePoint(15, 2), new CurvePoint(20, 4), new CurvePoint(25, 6), new CurvePoint(30, 9), new CurvePoint(35, 12), new CurvePoint(40, 16), new CurvePoint(45, 20), new CurvePoint(50, 25), new CurvePoint(55, 30), new CurvePoint(60, 36), new CurvePoint(65, 42), new CurvePoint(70, 49), new CurvePoint(75, 56), new CurvePoint(80, 64), new CurvePoint(85, 72), new CurvePoint(90, 81), new CurvePoint(95, 90), new CurvePoint(100, 100) });

		/// <summary>
		/// A constant load will req the same amount of power at any speed
		/// </summary>
		private static readonly Curve ConstantCurve = new Curve(
			CurveType.Constant, new[]
			{ new CurvePoint(0, 100), new CurvePoint(5, 100), new CurvePoint(10, 100), new CurvePoint(15, 100), new CurvePoint(20, 100), new CurvePoint(25, 100), new CurvePoint(30, 100), new CurvePoint(35, 100), new CurvePoint(40, 100), new CurvePoint(45, 100), new CurvePoint(50, 100), new CurvePoint(55, 100), new CurvePoint(60, 100), new CurvePoint(65, 100), new CurvePoint(70, 100), new CurvePoint(75, 100), new CurvePoint(80, 100), new CurvePoint(85, 100), new CurvePoint(90, 100), new CurvePoint(95, 100), new CurvePoint(100, 100) });

		/// <summary>
		/// This curve is used on Fan (small, medium and large) & Centrifugal Pumps (low, medium, high) loads. This is rated 
		/// from the calculations done from the PTCurve spreadsheet.
		/// </summary>
		private static readonly Curve PumpCurve = new Curve(
			CurveType.Pump, new[]
			{ new CurvePoint(0, 5), new CurvePoint(5, 3), new CurvePoint(10, 2), new CurvePoint(15, 3), new CurvePoint(20, 4), new CurvePoint(25, 6), new CurvePoint(30, 9), new CurvePoint(35, 12), new CurvePoint(40, 16), new CurvePoint(45, 20), new CurvePoint(50, 25), new CurvePoint(55, 30), new CurvePoint(60, 36), new CurvePoint(65, 42), new CurvePoint(70, 49), new CurvePoint(75, 57), new CurvePoint(80, 65), new CurvePoint(85, 74), new CurvePoint(90, 82), new CurvePoint(95, 91), new CurvePoint(100, 100) });

		/// <summary>
		/// This curve is used on Ball mills. This is rated 
		/// from the calculations done from the PTCurve spreadsheet.
		/// </summary>
		private static readonly Curve MillCurve = new Curve(
			CurveType.Mill, new[]
			{ new CurvePoint(0, 50), new CurvePoint(5, 40), new CurvePoint(10, 30), new CurvePoint(15, 35), new CurvePoint(20, 45), new CurvePoint(25, 55), new CurvePoint(30, 65), new CurvePoint(35, 73), new CurvePoint(40, 76), new CurvePoint(45, 78), new CurvePoint(50, 80), new CurvePoint(55, 82), new CurvePoint(60, 84), new CurvePoint(65, 86), new CurvePoint(70, 88), new CurvePoint(75, 90), new CurvePoint(80, 92), new CurvePoint(85, 94), new CurvePoint(90, 96), new CurvePoint(95, 98), new CurvePoint(100, 100) });

		/// <summary>
		/// The crusher curve that we arrived through the calculations done from the PTCurve spreadsheet
		/// </summary>
		private static readonly Curve CrusherCurve = new Curve(
			CurveType.Crusher, new[]
			{ new CurvePoint(0, 100), new CurvePoint(5, 50), new CurvePoint(10, 30), new CurvePoint(15, 40), new CurvePoint(20, 50), new CurvePoint(25, 60), new CurvePoint(30, 70), new CurvePoint(35, 73), new CurvePoint(40, 76), new CurvePoint(45, 78), new CurvePoint(50, 80), new CurvePoint(55, 82), new CurvePoint(60, 84), new CurvePoint(65, 86), new CurvePoint(70, 88), new CurvePoint(75, 90), new CurvePoint(80, 92), new CurvePoint(85, 94), new CurvePoint(90, 96), new CurvePoint(95, 98), new CurvePoint(100, 100) });

		/// <summary>
		/// The compressor curve we arrived through the calculations done from the PTCurve spreadsheet
		/// </summary>
		private static readonly Curve CompressorOpenValveCurve = new Curve(
			CurveType.CompressorOpenValve, new[]
			{ new CurvePoint(0, 15), new CurvePoint(5, 11), new CurvePoint(10, 14), new CurvePoint(15, 22), new CurvePoint(20, 32), new CurvePoint(25, 41), new CurvePoint(30, 50), new CurvePoint(35, 58), new CurvePoint(40, 66), new CurvePoint(45, 73), new CurvePoint(50, 79), new CurvePoint(55, 84), new CurvePoint(60, 89), new CurvePoint(65, 92), new CurvePoint(70, 95), new CurvePoint(75, 97), new CurvePoint(80, 99), new CurvePoint(85, 100), new CurvePoint(90, 100), new CurvePoint(95, 100), new CurvePoint(100, 100) });

		/// <summary>
		/// This curve is not used in RALRANOR_3, though it was present in RSSTS.
		/// </summary>
		private static readonly Curve InverseProportionalCurve = new Curve(
			CurveType.InverseProportional, new[]
			{ new CurvePoint(0, 10), new CurvePoint(5, 8), new CurvePoint(10, 5), new CurvePoint(15, 13), new CurvePoint(20, 20), new CurvePoint(25, 25), new CurvePoint(30, 30), new CurvePoint(35, 35), new CurvePoint(40, 40), new CurvePoint(45, 45), new CurvePoint(50, 50), new CurvePoint(55, 55), new CurvePoint(60, 60), new CurvePoint(65, 65), new CurvePoint(70, 70), new CurvePoint(75, 75), new CurvePoint(80, 80), new CurvePoint(85, 85), new CurvePoint(90, 90), new CurvePoint(95, 95), new CurvePoint(100, 100) });

		/// <summary>
		/// This one is something which will be used by the custom curves which are empty
		/// </summary>
		private static readonly Curve EmptyCurve = new Curve(CurveType.None, new List<CurvePoint>());

		/// <summary>
		/// The points that define the curve, ordered by their x value
		/// </summary>
		private readonly List<CurvePoint> points;

		/// <summary>
		/// Gets the curve that we are entitled to use, whenever a specific system curve type is called for.
		/// </summary>
		/// <param name="type">System Curve Type</param>
		/// <returns>An instance of the curve that we want, with the pre loaded points</returns>
		public static Curve GetCurve(CurveType type)
		{
			// Every call for a type returns a new copy of the shared instance, so points added
			// to it through AddPoint are not seen by later callers.
			if (type == CurveType.None)
				return EmptyCurve.Copy();

			if (type == CurveType.InverseProportional)
				return InverseProportionalCurve.Copy();

			if (type == CurveType.Quadratic)
				return QuadraticCurve.Copy();

			if (type == CurveType.Linear)
				return LinearCurve.Copy();

			if (type == CurveType.Constant)
				return ConstantCurve.Copy();

			if (type == CurveType.Pump)
				return PumpCurve.Copy();

			if (type == CurveType.Mill)
				return MillCurve.Copy();

			if (type == CurveType.Crusher)
				return CrusherCurve.Copy();

			if (type == CurveType.CompressorOpenValve)
				return CompressorOpenValveCurve.Copy();

			// Custom and any type not listed above give null, so callers must check the result
			// before use.
			return null;
		}

		private Curve Copy()
		{
			return new Curve(this.CurveType, this.points, this.points.Count);
		}

		/// <summary>
		/// Gets the size of the Curve
		/// </summary>
		/// <value>
		/// The size represents the number of points present in the entire Curve
		/// </value>
		public int Size =>
			points.Count;

		/// <summary>
		/// The points used to define this Curve.
		/// </summary>
		/// <returns>The points of the curve</returns>
		public IEnumerable<CurvePoint> Points { get { return this.points; } }

		/// <summary>
		/// Gets the type of curve - either a custom curve or one of the system defined curves
		/// </summary>
		/// <value>
		/// stating the type of curve. If it is a system defined curve, then the system 
		/// curve type will be stated.
		/// </value>
		public CurveType CurveType { get; private set; }

		/// <summary>
		/// Initializes a new curve object from the given x and y values.
		/// </summary>
		/// <param name="xValues">The x Values expected in the curve</param>
		/// <param name="yValues">The y Values expected in the curve</param>
		public Curve(IEnumerable<double> xValues, IEnumerable<double> yValues)
		{
			this.points = new List<CurvePoint>();

			// An array argument is used as it is; any other sequence is read once into an array,
			// so the length check and the zip work on the same values.
			var xValueArray = xValues as double[] ?? xValues.ToArray();
			var yValueArray = yValues as double[] ?? yValues.ToArray();

			// Mismatched lengths throw here, because Zip would otherwise drop the extra values
			// without notice.
			if (xValueArray.Length != yValueArray.Length)
			{
				throw new ArgumentOutOfRangeException(nameof(xValues), @"Array sizes does not match");
			}

			// Creates curve points from arrays
			var pointSample = xValueArray.Zip(yValueArray, (x, y) => new CurvePoint(x, y));

			// AddPoint sorts by X and drops points with a NaN or infinite Y or a repeated X, so
			// Size can end up smaller than the input length.
			foreach (CurvePoint point in pointSample)
			{
				this.AddPoint(point);
			}

			this.CurveType = CurveType.Custom;
		}

		/// <summary>
		/// Creates a new object of the Curve class with the points inside the points collection.
		/// </summary>
		/// <param name="points">The points on the curve.</param>
		/// <param name="capacity">The number of points to initially accommodate.</param>
		public Curve(IEnumerable<CurvePoint> points, int capacity = 0)
			: this(CurveType.Custom, points, capacity)
		{
		}

		private Curve(CurveType type, IEnumerable<CurvePoint> points, int capacity = 0)
		{
			// capacity only presizes the list; it does not limit how many points are kept.
			this.points = new List<CurvePoint>(capacity);

			foreach (CurvePoint point in points)
			{
				this.AddPoint(point);
			}

			this.CurveType = type;
		}

		/// <summary>
		/// Creates an empty curve
		/// </summary>
		public Curve()
			: this(CurveType.Custom, new List<CurvePoint>(), 0)
		{
		}

		/// <summary>
		/// Keeps the list in ascending X order. A point whose Y is NaN or infinite is ignored.
		/// </summary>
		public void AddPoint(CurvePoint newPoint)
		{
			if (double.IsInfinity(newPoint.YValue) || double.IsNaN(newPoint.YValue))
				return;

			// When no existing point has a smaller X, previousPoint stays null, IndexOf returns -1
			// and the point goes to the front. Example: with X 0 and 10 present, adding X 5 finds
			// 0 at index 0 and inserts the new point at 1.
			CurvePoint previousPoint = null;

			//Checking each point present in the Curve - this is compared to the point being added
			foreach (CurvePoint point in this.points)
			{
				double xValue = newPoint.XValue;
				// An X that DecimalDigitPrecision.Nine treats as equal to an existing one is
				// discarded, so the first point added at that X is kept.
				if (DecimalDigitPrecision.Nine.Equals(point.XValue, xValue))
				{
					return;
				}

				// Because the list is sorted, this ends on the last point with a smaller X.
				if (point.XValue < xValue)
				{
					previousPoint = point;
				}
			}

			//Find the index of the point before our point
			int index = this.points.IndexOf(previousPoint);

			//Insert our point after that point
			this.points.Insert(index + 1, newPoint);
		}

		public CurvePoint this[int key] =>
			this.points[key];

		/// <summary>
		/// Returns the interpolated y value for the xValue provided
		/// </summary>
		public double GetYValue(double xValue)
		{
			//check - empty curve or x value is greater than the highest x point on the curve
			if (!this.points.Any() || (this.Points.Max(t => t.XValue) < xValue))
				return double.NaN;

			// Below the smallest X no point qualifies as the lower neighbour, so minXValue stays
			// NaN and the result is NaN.
			double maxXValue = double.NaN;
			bool maxXValueLocated = false;

			double minXValue = double.NaN;

			double maximumYValueCorrespondingToMaxXValue = double.NaN;
			double minimumYValueCorrespondingToMinXValue = double.NaN;

			foreach (CurvePoint point in this.points)
			{
				// maxXValue becomes the first point at or above xValue and minXValue the last
				// point at or below it; together they bound the segment that holds xValue.
				if (point.XValue >= xValue && maxXValueLocated == false)
				{
					maxXValue = point.XValue;
					maximumYValueCorrespondingToMaxXValue = point.YValue;
					maxXValueLocated = true;
				}
				if (point.XValue <= xValue)
				{
					minXValue = point.XValue;
					minimumYValueCorrespondingToMinXValue = point.YValue;
				}
			}
			// An exact hit on a point sets both bounds to that point and returns its Y unchanged.
			// This test uses exact equality, not the tolerance that AddPoint uses.
			bool xValueNotDifferent = maxXValue.Equals(minXValue);
			if (xValueNotDifferent)
			{
				return minimumYValueCorrespondingToMinXValue;
			}
			// Linear interpolation, y1 + t * (y2 - y1). For the Pump curve at x 52, between (50,
			// 25) and (55, 30), t is 0.4, giving 27.
			return minimumYValueCorrespondingToMinXValue -
			       ((xValue - minXValue) / (maxXValue - minXValue)) *
			       (minimumYValueCorrespondingToMinXValue - maximumYValueCorrespondingToMaxXValue);
		}

		/// <summary>
		/// Retuns a list of X values for a given Y value on the curve
		/// </summary>
		public double[] GetXValues(double yValue)
		{
			//Check if the curve is empty
			if (!this.Points.Any())
				return new double[] { };

			// A point lying exactly on yValue is found from both segments that share it, and the
			// set reports it only once.
			var xValues = new HashSet<double>();
			//Check whether the y value given to us lies within the range of the curve.
			if (this.Points.Max(s => s.YValue) < yValue || this.Points.Min(p => p.YValue) > yValue)
				return xValues.ToArray();

			CurvePoint previousPoint = this.Points.First();

			foreach (CurvePoint currentPoint in this.Points.Skip(1))
			{
				double currentPointYValue = currentPoint.YValue;
				// A flat segment lying at yValue matches along its whole length. Both ends are
				// recorded and interpolation is skipped, because equal Y values would make it
				// throw.
				if (currentPointYValue.Equals(yValue))
				{
					currentPointYValue = previousPoint.YValue;
					if (currentPointYValue.Equals(yValue))
					{
						xValues.Add(previousPoint.XValue);
						xValues.Add(currentPoint.XValue);
						previousPoint = currentPoint;
						continue;
					}
				}

				double xValueBetweenPoints = FindMatchingXValueBetweenPoints(previousPoint, currentPoint, yValue);

				if (!double.IsNaN(xValueBetweenPoints))
				{
					xValues.Add(xValueBetweenPoints);
				}

				previousPoint = currentPoint;
			}

			return xValues.ToArray();
		}

		private double FindMatchingXValueBetweenPoints(CurvePoint p1, CurvePoint p2, double yValue)
		{
			if (!yValue.IsBetween(p1.YValue, p2.YValue))
				return double.NaN;

			// Equal Y values would divide by zero. GetXValues handles a flat segment at yValue
			// before it calls this method.
			if (p1.YValue.Equals(p2.YValue))
				throw new ArgumentOutOfRangeException(nameof(yValue));

			// Example: between (10, 2) and (15, 3), yValue 2.5 gives 15 + (-0.5 * 5) / 1 = 12.5.
			var xValue = ((yValue - p2.YValue) * (p2.XValue - p1.XValue)) / (p2.YValue - p1.YValue) + p2.XValue;
			return xValue;
		}

		/// <summary>
		/// Calculates where the breakdown will occur for a given curve, given the base value to normalize the curve by.
		/// The significant decimal digits are required so that the comparisons can be done reliably.
		/// </summary>
		/// <param name="baseValue">The base value to divide the curve by</param>
		/// <param name="significantDecimalDigits">The number of decimal digits to be used in comparisons</param>
		/// <returns>A curvePoint object, whose X value represents the percentage locked rotor torque at which breakdown occurs. If the there 
		/// is no breakdown, then an empty point is returned.</returns>
		public CurvePoint BreakdownPoint(double baseValue, int significantDecimalDigits)
		{
			// When nothing is found the result is CurvePoint.Empty, with both values NaN. It
			// compares equal to another CurvePoint.Empty because double.Equals treats NaN as equal
			// to NaN.
			int index = this.FindBreakdownIndex(baseValue, significantDecimalDigits);
			return index != -1 ? this.points[index] : CurvePoint.Empty;
		}

		/// <summary>
		/// Calculates where pull up will occur for a given curve, given the base value to normalize the curve by.
		/// The significant decimal digits are required so that the comparisons can be done reliably.
		/// </summary>
		/// <param name="baseValue">The base value to divide the curve by</param>
		/// <param name="significantDecimalDigits">The number of decimal digits to be used in comparisons</param>
		/// <returns>A curvePoint object, whose X value represents the percentage locked rotor torque at which pull up occurs. If the there 
		/// is no pull up on the curve, then an empty point is returned.</returns>
		public CurvePoint PullUpPoint(double baseValue, int significantDecimalDigits)
		{
			int index = this.FindPullUpIndex(baseValue, significantDecimalDigits);
			return index != -1 ? this.points[index] : CurvePoint.Empty;
		}

		public CurvePoint MaxYPoint
		{
			get
			{
				// Throws on an empty curve. When several points share the largest Y, the one with
				// the lowest X is returned because the list is sorted by X.
				return this.points.First(p =>
				{
					double yValue = p.YValue;
					return yValue.Equals(this.points.Max(b => b.YValue));
				});
			}
		}

		/// <summary>
		/// baseValue should be positive. Dividing by a negative value reverses every comparison
		/// below, and zero turns the ratios into infinities or NaN.
		/// </summary>
		public int FindBreakdownIndex(double baseValue, int significantDecimalDigits)
		{
			int indexOfMaxima = this.FindLastLocalMaximumIndex();

			//If there is no maxima, then definitely there will be no break down for the given curve
			if (indexOfMaxima == -1)
			{
				return -1;
			}

			double maximaRatio = this[indexOfMaxima].YValue / baseValue;
			double initialPointRatio = this[0].YValue / baseValue;

			bool noPullUpExists = this.FindPullUpIndex(baseValue, significantDecimalDigits) == -1;

			bool hadMaximumGreaterThanStartValue = maximaRatio.IsGreaterThan(initialPointRatio, significantDecimalDigits);

			// Without a pull-up point, the last rise counts as breakdown only when it climbs above
			// the starting value. The Crusher curve starts and ends at 100 but dips to 30 at X 10,
			// so its pull-up makes the last point the breakdown point.
			if (noPullUpExists)
			{
				if (!hadMaximumGreaterThanStartValue)
				{
					return -1;//No break down found
				}
			}

			return indexOfMaxima;
		}

		/// <summary>
		/// Finds the index of the last local maximum on the curve.
		/// </summary>
		/// <returns>The index of the point where the last maximum was located</returns>
		private int FindLastLocalMaximumIndex()
		{
			// Walking back from the end, the first point that is higher than its predecessor is
			// taken. On the Pump curve this is index 20. On the CompressorOpenValve curve, which
			// stays at 100 from X 85, it is index 17. The result is -1 for fewer than two points
			// or for a curve that never rises, such as Constant.
			var index = -1;
			for (int i = this.Points.Count() - 1; i > 0; i--)
			{
				if (!(this[i].YValue > this[i - 1].YValue))
					continue;

				index = i;
				break;
			}
			return index;

		}

		/// <summary>
		/// Finds and returns the index of the pull up point on the torque curve
		/// </summary>
		public int FindPullUpIndex(double baseValue, int significantDecimalDigits)
		{
			int indexOfMaxima = this.FindLastLocalMaximumIndex();

			// Index 0 is never a candidate because each step compares with the point before it.
			// With no maximum, iterator starts at -2 and the loop is skipped.
			int iterator = indexOfMaxima - 1;
			while (iterator > 0)
			{
				// A candidate must be lower than its predecessor and, compared at
				// significantDecimalDigits, below both the starting point and the maximum. The
				// search runs backward, so the match nearest the maximum wins. The Pump curve (Y
				// 5, 3, 2, 3, ...) gives index 2, the point (10, 2).
				bool isLowerThanPrevious = this[iterator].YValue < this[iterator - 1].YValue;



				double initialPointRatio = this[0].YValue / baseValue;
				double maximaRatio = this[indexOfMaxima].YValue / baseValue;
				double iteratorRatio = this[iterator].YValue / baseValue;


				bool iteratorValueSmallerThanInitialValue = iteratorRatio.IsSmallerThan(initialPointRatio, significantDecimalDigits);

				bool iteratorValueSmallerThanMaximumValue = iteratorRatio.IsSmallerThan(maximaRatio, significantDecimalDigits);

				if (isLowerThanPrevious && iteratorValueSmallerThanInitialValue && iteratorValueSmallerThanMaximumValue)
				{
					return iterator;
				}

				iterator--;
			}
			return -1;
		}
		
		/// <summary>
		/// Returns specified number of subintervals of the curve.
		/// </summary>
		/// <param name="sampleCount">Specifies the number of points to be sampled from the curve</param>
		/// <returns>Equally spaced subintervals</returns>
		public IEnumerable<CurvePoint> GetSamplePoints(int sampleCount)
		{
			// sampleCount + 1 below would overflow at Int32.MaxValue.
			if (sampleCount == int.MaxValue)
			{
				throw new ArgumentOutOfRangeException(nameof(sampleCount), @"Sample Count must be less than Int32.MaxValue");
			}

			double minXPoint = this.Points.Min(s => s.XValue);
			double maxXPoint = this.Points.Max(s => s.XValue);

			// For X from 0 to 100 with sampleCount 4, the interval is 25 and samples fall at 0,
			// 25, 50, 75 and 100, so sampleCount + 1 points come back. An empty curve throws at
			// Min.
			double intervalLength = (maxXPoint - minXPoint) / sampleCount;

			IEnumerable<double> xPoints = Enumerable.Range(0, sampleCount + 1).Select(s => (minXPoint + (s * intervalLength))).ToArray();

			// The X values are fixed at this point, but the Y lookups run lazily on enumeration,
			// so points added to the curve in between change the results.
			return xPoints.Select(x => new CurvePoint(x, this.GetYValue(x)));
		}

		/// <summary>
		/// Compares points in order and by value. CurveType is ignored, so a custom curve with the
		/// same points as a built-in one is equal to it.
		/// </summary>
		private bool Equals(Curve other)
		{
			return other.Points.SequenceEqual(Points);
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

			if (obj.GetType() != GetType())
			{
				return false;
			}

			return this.Equals((Curve)obj);
		}

		public override int GetHashCode()
		{
			if (points == null)
			{
				return 0;
			}

			// Hashes the same ordered points that Equals compares, so the two stay consistent.
			return points.Aggregate(1,
				(current, curvePoint) => (current * 397) ^ curvePoint.GetHashCode());
		}

		public static bool AreEqual(Curve left, Curve right)
		{
			// object.Equals returns true for two nulls and false when only one side is null.
			return object.Equals(left, right);
		}
	}
}
