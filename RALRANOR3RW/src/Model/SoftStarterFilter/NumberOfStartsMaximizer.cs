/*
 * For each candidate starter, tries longer on-periods to find the most starts per hour and stores
 * that figure in MaxNumStartsPerHourAtAnyOnPeriod. ApplyMaximizer must run first, because it
 * stores the model and filterer that the search reads. Each trial sets OnPeriod, calls the
 * injected IThermalValidator for the starter and reads MaxNumStartsPerHour back.
 * MaxNumStartsPerHour and MinimumStartsPerHour are restored afterwards, while OnPeriod keeps the
 * on-period the search settled on.
 */
namespace RALRANOR_3RW.Model.SoftStarterFilter
{
    using System.Collections.Generic;
    using System.Linq;

    public class NumberOfStartsMaximizer : ISoftStarterStartsMaximizer
    {
        /// <summary>
        /// A starter already at this value skips the search.
        /// </summary>
        private const int maxNumStartsPerHour = 200;
        /// <summary>
        /// Inclusive upper bound for the tried on-periods; a starting OnPeriod of 100 or more tries
        /// nothing.
        /// </summary>
        private const int maxNumStartsPerHourRange = 100;

        private readonly IThermalValidator thermalValidator;

        private CalculationModel calculationModel;

        private SoftStarterFilterer filtererInstance;

        public NumberOfStartsMaximizer(IThermalValidator validator)
        {
            this.thermalValidator = validator;
        }

        public void ApplyMaximizer(SoftStarterFilterer filterer, CalculationModel model, IEnumerable<SoftStarter> list)
        {
            calculationModel = model;
            filtererInstance = filterer;
            var starters = list.ToList();
            // The selected starter is searched as well, after the list entries.
            if (filterer.SelectedSoftStarter != null)
            {
                starters.Add(filterer.SelectedSoftStarter);
            }
            foreach (var filteredSoftStarter in starters)
            {
                // Both values are saved because the search overwrites MaxNumStartsPerHour.
                // Restoring them leaves the search result only in
                // MaxNumStartsPerHourAtAnyOnPeriod.
                var minimumStartsPerHour = filteredSoftStarter.MinimumStartsPerHour;
                var maxStartsPerHour = filteredSoftStarter.MaxNumStartsPerHour;
                if (filteredSoftStarter.MaxNumStartsPerHour != maxNumStartsPerHour)
                {
                    FindMaximumStartsPerHourInRange(filteredSoftStarter, filteredSoftStarter.OnPeriod, maxNumStartsPerHourRange, filteredSoftStarter.MaxNumStartsPerHour);
                }
                filteredSoftStarter.MinimumStartsPerHour = minimumStartsPerHour;
                filteredSoftStarter.MaxNumStartsPerHourAtAnyOnPeriod = filteredSoftStarter.MaxNumStartsPerHour;
                filteredSoftStarter.MaxNumStartsPerHour = maxStartsPerHour;
            }
        }

        /// <summary>
        /// Tries each on-period from min + 1 to max. It stops once starts per hour fall, after the
        /// best value has been seen four times, or when a load-class run changes the overload
        /// class (the class filter keeps only the class asked for).
        /// </summary>
        private void FindMaximumStartsPerHourInRange(SoftStarter starter, int min, int max, int maximumStartsPerHour)
        {
            int maxOnPeriod = min;
            int skipCount = 0;
            var originalOverloadClass = starter.OverloadClass;
            for (int onPeriod = min + 1; onPeriod < max + 1; onPeriod++)
            {
                starter.OnPeriod = onPeriod;
                var isValid = thermalValidator.ValidateAndSearchForMaximum(calculationModel, starter, filtererInstance.RampDownTime, starter.OverloadClass);
                if (!isValid)
                {
                    // Invalid on-periods leave skipCount and the best value untouched.
                    continue;
                }
                if (calculationModel.simulationType == SimulationType.BasedOnLoadClass && starter.OverloadClass != originalOverloadClass)
                {
                    // Reverts one on-period and the overload class, revalidates that state and
                    // stops. The assignments after the loop still apply.
                    starter.OnPeriod--;
                    starter.OverloadClass = originalOverloadClass;
                    thermalValidator.ValidateAndSearchForMaximum(calculationModel, starter, filtererInstance.RampDownTime, starter.OverloadClass);
                    break;
                }
                // A new best resets skipCount, and the equality check below then also matches.
                // Example: from a maximum of 50, on-periods 21 to 24 all giving 55 raise skipCount
                // to 1, 2 and 3, then the search stops at 24 with OnPeriod 21.
                if (starter.MaxNumStartsPerHour > maximumStartsPerHour)
                {
                    skipCount = 0;
                    maxOnPeriod = onPeriod;
                    maximumStartsPerHour = starter.MaxNumStartsPerHour;
                }
                if (starter.MaxNumStartsPerHour == maximumStartsPerHour)
                {
                    if (skipCount == 3)
                    {
                        break;
                    }
                    skipCount++;
                }
                // The first drop below the best value ends the search.
                if (starter.MaxNumStartsPerHour < maximumStartsPerHour)
                {
                    break;
                }
            }
            starter.OnPeriod = maxOnPeriod;
            starter.MaxNumStartsPerHour = maximumStartsPerHour;
        }
    }
}
