/*
 * Backs an eco-driving calculator panel: the constructor copies three target parameter ids and the
 * weight and power limits from a CalculatorModel and builds option lists for drive type, driving
 * mode and transmission. Changing any of the five inputs recomputes, but only while IsExpanded is
 * true, and the result is written as three values into PropertyVault under the acceleration,
 * cornering and braking ids.
 */
using System;
using System.Collections.Generic;
using Configuration.Generator.Shared.XmlModels.Calculators.EcoDrivingCalculator;
using UI.Core.Factory;
using UI.Core.Factory.Controls;
using UI.Core.Factory.DynamicProperties;
using Jalterex.WPF.Base;

namespace UI.Core.Controls.Calculators
{
    public class Calculator : Model
    {
        /// <summary>
        /// Ids of the parameters Calculate writes its three results to; fixed for the life of the
        /// object.
        /// </summary>
        private readonly int _accelerationId;
        private readonly int _brakingId;
        private readonly int _corneringId;

        private int _driveType;
        private int _drivingMode;
        private bool _isExpanded;

        private int _transmissionType;
        private int _vehiclePower;
        private int _vehicleWeight;

        public Calculator(CalculatorModel model)
        {
            _accelerationId = model.AccelerationId;
            _brakingId = model.BrakingId;
            _corneringId = model.CorneringId;

            // Setting VehicleWeight and VehiclePower through their setters calls Calculate, but
            // IsExpanded is still false here, so nothing is written to PropertyVault during
            // construction.
            VehicleWeight = model.EcoDrivingParameters.WeightParameter.Weight;
            MinWeight = model.EcoDrivingParameters.WeightParameter.MinWeight;
            MaxWeight = model.EcoDrivingParameters.WeightParameter.MaxWeight;
            WeightIncrement = model.EcoDrivingParameters.WeightParameter.WeightIncrement;

            VehiclePower = model.EcoDrivingParameters.PowerParameter.Power;
            MinPower = model.EcoDrivingParameters.PowerParameter.MinPower;
            MaxPower = model.EcoDrivingParameters.PowerParameter.MaxPower;
            PowerIncrement = model.EcoDrivingParameters.PowerParameter.PowerIncrement;

            // In each list the Text values 0, 1 and 2 are the same numbers Calculate compares
            // DriveType, DrivingMode and TransmissionType against.
            DriveTypes = new List<LabelControl>
            {
                new LabelControl
                {
                    LocalizationSecondaryKey = "calculator.EgFwd",
                    Text = "0"
                },
                new LabelControl
                {
                    LocalizationSecondaryKey = "calculator.EgRwd",
                    Text = "1"
                },
                new LabelControl
                {
                    LocalizationSecondaryKey = "calculator.EgAwd",
                    Text = "2"
                }
            };

            DrivingModes = new List<LabelControl>
            {
                new LabelControl
                {
                    LocalizationSecondaryKey = "calculator.EgSensitive",
                    Text = "0"
                },
                new LabelControl
                {
                    LocalizationSecondaryKey = "calculator.EgNormal",
                    Text = "1"
                },
                new LabelControl
                {
                    LocalizationSecondaryKey = "calculator.EgInsensitive",
                    Text = "2"
                }
            };

            TransmissionTypes = new List<LabelControl>
            {
                new LabelControl
                {
                    LocalizationSecondaryKey = "calculator.EgManual",
                    Text = "0"
                },
                new LabelControl
                {
                    LocalizationSecondaryKey = "calculator.EgAutomatic",
                    Text = "1"
                },
                new LabelControl
                {
                    LocalizationSecondaryKey = "calculator.EgDualClutch",
                    Text = "2"
                }
            };
        }

        public List<LabelControl> DriveTypes { get; set; }

        public List<LabelControl> DrivingModes { get; set; }

        public List<LabelControl> TransmissionTypes { get; set; }

        public int MinWeight { get; set; }

        public int MaxWeight { get; set; }

        public int WeightIncrement { get; set; }

        public int MinPower { get; set; }

        public int MaxPower { get; set; }

        public int PowerIncrement { get; set; }

        /// <summary>
        /// Each of the five input setters calls Calculate after SetProperty, whether or not
        /// SetProperty found a change.
        /// </summary>
        public int TransmissionType
        {
            get => _transmissionType;
            set
            {
                SetProperty(ref _transmissionType, value);
                Calculate();
            }
        }

        public int DrivingMode
        {
            get => _drivingMode;
            set
            {
                SetProperty(ref _drivingMode, value);
                Calculate();
            }
        }

        public int DriveType
        {
            get => _driveType;
            set
            {
                SetProperty(ref _driveType, value);
                Calculate();
            }
        }

        public int VehiclePower
        {
            get => _vehiclePower;
            set
            {
                SetProperty(ref _vehiclePower, value);
                Calculate();
            }
        }

        public int VehicleWeight
        {
            get => _vehicleWeight;
            set
            {
                SetProperty(ref _vehicleWeight, value);
                Calculate();
            }
        }

        /// <summary>
        /// Expanding does not recalculate by itself; results are written only on the next change of
        /// an input.
        /// </summary>
        public bool IsExpanded
        {
            get => _isExpanded;
            set => SetProperty(ref _isExpanded, value);
        }

        /// <summary>
        /// Turns weight and power into a ratio, scales it by a drive type factor, a transmission
        /// factor and 0.9, raises it to the power 0.75, divides 27.77... by that, rounds to two
        /// decimals, then takes 80% of it rounded to one decimal as the base time.
        /// </summary>
        private void Calculate()
        {
            if (!IsExpanded)
            {
                return;
            }

            // Drive types 0, 1, 2 give factors 1.0, 0.9, 0.85 and transmissions 0, 1, 2 give 1.0,
            // 1.1, 0.925; any other value gives 0.0.
            var driveTypeConstant = DriveType == 0 ? 1.0 : (DriveType == 1 ? 0.9 : (DriveType == 2 ? 0.85 : 0.0));
            var transmissionTypeConstant = TransmissionType == 0
                ? 1.0
                : (TransmissionType == 1 ? 1.1 : (TransmissionType == 2 ? 0.925 : 0.0));
            // Example: weight 1500, power 100, drive type 0, transmission 0 gives
            // 1500*2.2046/(100*1.341)*0.9, about 22.19, and 22.19^0.75 is about 10.23; then
            // 27.78/10.23 rounds to 2.72, and 2.72*0.8 = 2.176 rounds to 2.2.
            var constant = Math.Pow(
                VehicleWeight * 2.2046 / (VehiclePower * 1.341) * driveTypeConstant *
                transmissionTypeConstant * 0.9, 0.75);
            var initialAccelerationTime = Math.Round(27.77777777777778 / constant, 2);
            var finalTime = Math.Round(initialAccelerationTime * 0.8, 1);

            // The driving mode picks three multipliers of the base time for acceleration,
            // cornering and braking; with a base of 2.2, mode 1 writes about 2.42, 3.08 and 2.64.
            // A mode outside 0 to 2 writes nothing.
            switch (DrivingMode)
            {
                case 0:
                    PropertyVault.Default.UpdateProperty(_accelerationId, 0.9 * finalTime);
                    PropertyVault.Default.UpdateProperty(_corneringId, 1.2 * finalTime);
                    PropertyVault.Default.UpdateProperty(_brakingId, 1.0 * finalTime);
                    break;
                case 1:
                    PropertyVault.Default.UpdateProperty(_accelerationId, 1.1 * finalTime);
                    PropertyVault.Default.UpdateProperty(_corneringId, 1.4 * finalTime);
                    PropertyVault.Default.UpdateProperty(_brakingId, 1.2 * finalTime);
                    break;
                case 2:
                    PropertyVault.Default.UpdateProperty(_accelerationId, 1.3 * finalTime);
                    PropertyVault.Default.UpdateProperty(_corneringId, 1.8 * finalTime);
                    PropertyVault.Default.UpdateProperty(_brakingId, 1.4 * finalTime);
                    break;
            }
        }
    }
}
