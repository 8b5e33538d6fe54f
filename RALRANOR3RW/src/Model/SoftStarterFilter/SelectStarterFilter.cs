/*
 * For each family variant (family, inside-delta flag, additional-fan flag), picks at most two
 * starters of different sizes. In load-type simulation, every starter is first validated thermally
 * against the class mapped from the load class and dropped on failure; each size then yields its
 * starter without further checks. In other modes, each size's starter is validated with an
 * overload class and a starts-per-hour limit carried forward from the last accepted size. All work
 * is deferred until the result is enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RALRANOR_3RW.Model.SoftStarterFilter
{
    public class SelectStarterFilter : ISoftStarterFilter
    {
        private readonly IThermalValidator thermalValidator;

        /// <summary>
        /// Copied from ApplyFilter's arguments because the helper methods run later, during
        /// enumeration, and take no model or filterer parameters.
        /// </summary>
        private CalculationModel calculationModel;
        private SoftStarterFilterer filtererInstance;

        public SelectStarterFilter(IThermalValidator validator)
        {
            thermalValidator = validator;
        }

        public IEnumerable<SoftStarter> ApplyFilter(SoftStarterFilterer filterer, CalculationModel model,
            IEnumerable<SoftStarter> list)
        {
            calculationModel = model;
            filtererInstance = filterer;

            if (calculationModel.simulationType == SimulationType.BasedOnLoadType)
            {
                list = DoThermalValidationForRequiredLoadClass(list);
            }

            // Groups come out in the order each variant first appears in the input, and each group
            // then contributes its accepted starters.
            return list
                .GroupBy(x => new FamilyGroupingKey(x.Family, x.IsInsideDelta, x.HasAdditionalFan))
                .SelectMany(TwoDifferentSizedStarterFromEachFamily);
        }

        /// <summary>
        /// Sizes are taken in order of first appearance, not sorted. The closure variables carry
        /// state from one accepted size to the next. Take(2) stops the enumeration, so no further
        /// sizes are validated once two have been accepted.
        /// </summary>
        private IEnumerable<SoftStarter> TwoDifferentSizedStarterFromEachFamily(IGrouping<FamilyGroupingKey, SoftStarter> group)
        {
            var expectedMinimumMaxStartsPerHour = 0;
            // The overload class starts from the load class mapping in load-class simulation, the
            // only mode that validates here, and OverloadClassFilter then keeps that class; after
            // each accepted size it becomes that starter's own class.
            var expectedOverloadClass = calculationModel.simulationType == SimulationType.BasedOnLoadClass ?
                GetThermalOverloadClassMapping(calculationModel.LoadClass) :
                OverloadClassType.Class_5;

            return group
                .GroupBy(s => s.Size)
                .Select(s =>
                {
                    var smallestStarter = SmallestStarter(s, expectedMinimumMaxStartsPerHour, expectedOverloadClass);
                    if (smallestStarter != null)
                    {
                        // Example: if the first accepted size allows 40 starts per hour, a later
                        // size must report more than 40, or exactly 200, to be accepted.
                        expectedMinimumMaxStartsPerHour = smallestStarter.MaxNumStartsPerHour;
                        expectedOverloadClass = smallestStarter.OverloadClass;
                    }
                    return smallestStarter;
                })
                .Where(s => s != null)
                .Take(2);
        }

        private SoftStarter SmallestStarter(IEnumerable<SoftStarter> group, int maximumStartsPerHour, OverloadClassType oclass)
        {
            // Every starter in this group has the same size, and OrderBy is stable, so this
            // returns the first starter in input order.
            var smallestStarter = group.OrderBy(t => t.Size).First();

            // In load-type simulation, DoThermalValidationForRequiredLoadClass has already
            // validated the starter, so it is returned as is.
            if (calculationModel.simulationType == SimulationType.BasedOnLoadType)
                return smallestStarter;

            // These settings are written onto the shared starter object before validation, so they
            // stay on it whether or not the starter is accepted.
            smallestStarter.OnPeriod = Convert.ToInt32(filtererInstance.OnPeriod);
            smallestStarter.AdditionalFunctions = filtererInstance.AdditionalFunctions;
            smallestStarter.MinimumStartsPerHour =
                Convert.ToInt32(filtererInstance.MinimumStartsPerHour);
            smallestStarter.ServiceFactor = calculationModel.Motor.ServiceFactor;

            // MaxNumStartsPerHour is read after the validator call. Because the initial limit is
            // 0, the first size passes this test with any positive count.
            if (thermalValidator.ValidateAndSearchForMaximum(calculationModel, smallestStarter, filtererInstance.RampDownTime, oclass)
                && (smallestStarter.MaxNumStartsPerHour > maximumStartsPerHour
                || smallestStarter.MaxNumStartsPerHour == 200))
            {
                return smallestStarter;
            }

            return null;
        }

        private IEnumerable<SoftStarter> DoThermalValidationForRequiredLoadClass(IEnumerable<SoftStarter> list)
        {
            // Runs lazily, once per starter as it is enumerated, always against the class mapped
            // from the load class. Failures become null and are then removed.
            return list.Select(starter =>
            {
                starter.OnPeriod = Convert.ToInt32(filtererInstance.OnPeriod);
                starter.AdditionalFunctions = filtererInstance.AdditionalFunctions;
                starter.MinimumStartsPerHour = Convert.ToInt32(filtererInstance.MinimumStartsPerHour);
                starter.ServiceFactor = calculationModel.Motor.ServiceFactor;

                var oclass = GetThermalOverloadClassMapping(calculationModel.LoadClass);

                if (thermalValidator.ValidateAndSearchForMaximum(calculationModel, starter, filtererInstance.RampDownTime, oclass))
                {
                    return starter;
                }

                return null;
            })
                .Where(s => s != null);
        }

        /// <summary>
        /// Same mapping as the second branch in OverloadClassFilter: 10A, 10E, 20E and 30E become
        /// Class_5, Class_10, Class_20 and Class_30. Every other value gives Class_NotApplicable.
        /// </summary>
        private OverloadClassType GetThermalOverloadClassMapping(ReducedOverLoadClassType overloadClass)
        {
            switch (overloadClass)
            {
                case ReducedOverLoadClassType.Class_10A:
                    return OverloadClassType.Class_5;
                case ReducedOverLoadClassType.Class_10E:
                    return OverloadClassType.Class_10;
                case ReducedOverLoadClassType.Class_20E:
                    return OverloadClassType.Class_20;
                case ReducedOverLoadClassType.Class_30E:
                    return OverloadClassType.Class_30;


                //not applicable values for failsave
                case ReducedOverLoadClassType.Class_current:
                case ReducedOverLoadClassType.Class_easy:
                case ReducedOverLoadClassType.Class_normal:
                case ReducedOverLoadClassType.Class_hard:
                case ReducedOverLoadClassType.Class_special:

                case ReducedOverLoadClassType.Class_NotApplicable:
                default:
                    return OverloadClassType.Class_NotApplicable;
            }
        }

        /// <summary>
        /// Implements IEquatable so that GroupBy's default comparer can compare the three fields
        /// without boxing.
        /// </summary>
        private struct FamilyGroupingKey : IEquatable<FamilyGroupingKey>
        {
            private readonly SoftStarterFamily family;
            private readonly bool isInsideDelta;
            private readonly bool hasAdditionalFan;

            public FamilyGroupingKey(SoftStarterFamily family, bool isInsideDelta, bool hasAdditionalFan)
            {
                this.family = family;
                this.isInsideDelta = isInsideDelta;
                this.hasAdditionalFan = hasAdditionalFan;
            }

            public bool Equals(FamilyGroupingKey other)
            {
                return family == other.family && isInsideDelta == other.isInsideDelta && hasAdditionalFan == other.hasAdditionalFan;
            }

            public override bool Equals(object obj)
            {
                if (ReferenceEquals(null, obj)) return false;
                return obj is FamilyGroupingKey && Equals((FamilyGroupingKey)obj);
            }

            public override int GetHashCode()
            {
                unchecked
                {
                    // The hash mixes only the family and the inside-delta flag. Keys that differ
                    // only in the fan flag share a hash, but Equals still puts them in separate
                    // groups.
                    return ((int)family * 397) ^ isInsideDelta.GetHashCode();
                }
            }

            public static bool operator ==(FamilyGroupingKey left, FamilyGroupingKey right)
            {
                return left.Equals(right);
            }

            public static bool operator !=(FamilyGroupingKey left, FamilyGroupingKey right)
            {
                return !left.Equals(right);
            }
        }
    }
}
