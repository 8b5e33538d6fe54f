using RALRANOR_3RW.Data;
using RALRANOR_3RW.Core;

using RALRANOR_3RW.Presenter.Events;
using System;
using System.Linq;

using RALRANOR_3RW.Model;

namespace RALRANOR_3RW.Presenter.Commands
{
    /// <summary>
    /// Performs query of frequency double motor.
    /// </summary>
    /// <seealso cref="RALRANOR_3RW.Core.ICommand{RALRANOR_3RW.Presenter.Commands.FindFrequencyDoubleCommandData}" />
    public class FindFrequencyDoubleCommand : ICommand<FindFrequencyDoubleCommandData>
    {
        private readonly IMotorRepository motorRepository;

        /// <summary>
        /// Constructor method.
        /// </summary>
        /// <param name="repository">Motor repository.</param>
        public FindFrequencyDoubleCommand(IMotorRepository repository)
        {
            motorRepository = repository;
        }

        /// <summary>
        /// Performs query.
        /// </summary>
        /// <param name="data">Query data.</param>
        public void Execute(FindFrequencyDoubleCommandData data)
        {
            //only models of motor can be taken once. All order number are listed only once
            Motor frequencyDoubleMotor = motorRepository.GetMotors(data.ViewMotor.Metric, data.SupplyData.Voltage, data.SupplyData.Frequency, data.ViewMotor.NumberOfPoles).DefaultIfEmpty(null).FirstOrDefault(s => s != null && s.OrderNo == data.ViewMotor.OrderNo && s.Frequency.Equals(data.SupplyData.Frequency));
            // Published even when nothing matches, so listeners must handle a null motor.
            EventAggregator.Instance.Publish(new FrequencyDoubleQueried(frequencyDoubleMotor));
        }
    }

    /// <summary>
    /// Holds the motor whose order number is searched for and the supply whose voltage and
    /// frequency restrict the search.
    /// </summary>
    public class FindFrequencyDoubleCommandData
    {
        /// <summary>
        /// Gets the supply.
        /// </summary>
        /// <value>
        /// The supply.
        /// </value>
        public Supply SupplyData { get; private set; }

        /// <summary>
        /// Gets the view motor.
        /// </summary>
        /// <value>
        /// The view motor.
        /// </value>
        public Motor ViewMotor { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="FindFrequencyDoubleCommandData"/> class.
        /// </summary>
        /// <param name="vMotor">The v motor.</param>
        /// <param name="vSupply">The v supply.</param>
        public FindFrequencyDoubleCommandData(Motor vMotor, Supply vSupply)
        {
            SupplyData = vSupply;
            ViewMotor = vMotor;
        }
    }
}
