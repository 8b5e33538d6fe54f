/*
 * Compares two user-defined motors field by field wherever an IEqualityComparer of motors is
 * accepted, such as a HashSet or Distinct. A null or non-user-defined argument throws rather than
 * returning false, so callers must filter first. Hashes mix only pole count and rated speed, both
 * checked in Equals, so equal motors always hash alike.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RALRANOR_3RW.Model
{
	public class CustomMotorComparer : IEqualityComparer<Motor>
	{
		public bool Equals(Motor x, Motor y)
		{
			if (x == null)
				throw new ArgumentNullException(nameof(x));
			if (y == null)
				throw new ArgumentNullException(nameof(y));

			if (!x.IsUserDefined)
				throw new ArgumentOutOfRangeException(nameof(x), "motor to be compared can only be custom");

			if (!y.IsUserDefined)
				throw new ArgumentOutOfRangeException(nameof(y), "motor to be compared can only be custom");

			// Every check must pass in turn, and the first mismatch drops to the final false.
			// Voltage ranges must match element by element in the same order.
			if (x.IsUserDefined.Equals(y.IsUserDefined))
				if (x.NumberOfPoles.Equals(y.NumberOfPoles))
					if (x.RatedTorque.Equals(y.RatedTorque))
						if (x.Frequency.Equals(y.Frequency) && object.Equals(x.EfficiencyType, y.EfficiencyType) &&
						    string.Equals(x.Manufacturer, y.Manufacturer) &&
						    x.VoltageRange.SequenceEqual(y.VoltageRange))
							if (x.DOLAbsStartingCurrent.Equals(y.DOLAbsStartingCurrent))
								if (x.DOLAbsStartingTorque.Equals(y.DOLAbsStartingTorque))
									if (x.DOLRelBreakdownSpeed.Equals(y.DOLRelBreakdownSpeed))
										if (x.DOLRelBreakdownTorque.Equals(y.DOLRelBreakdownTorque))
											if (x.DOLRelPullUpSpeed.Equals(y.DOLRelPullUpSpeed))
												if (x.DOLRelPullUpTorque.Equals(y.DOLRelPullUpTorque))
													if (x.SupplyVoltage.Equals(y.SupplyVoltage))
														if (x.MomentOfInertia.Equals(y.MomentOfInertia))
															if (x.RatedCurrent.Equals(y.RatedCurrent))
																if (x.RatedPowerInKW.Equals(y.RatedPowerInKW))
																	if (x.RatedPowerInHp.Equals(y.RatedPowerInHp))
																		return x.RatedSpeed.Equals(y.RatedSpeed);

			return false;
		}

		public int GetHashCode(Motor obj)
		{
			// A null motor hashes to 0 here, though Equals throws on null.
			if (obj == null)
				return 0;

			return (obj.NumberOfPoles.GetHashCode() * 397) ^ obj.RatedSpeed.GetHashCode();
		}
	}
}
