using IxroNix.Communication.PID;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace IxroNix.Communication.Tests
{
    public class PidTests
    {
        /// <summary>
        /// A first-order plant with a dead time of lagSteps samples, stepped once per call (dt
        /// 0.01 s).
        /// </summary>
        private static Func<double, double> FirstOrderWithLag(double gain = 2.0, double timeConstant = 1.0, int lagSteps = 20)
        {
            var inputs = new Queue<double>();
            double y = 0;
            return u =>
            {
                inputs.Enqueue(u);
                double delayed = inputs.Count > lagSteps ? inputs.Dequeue() : 0;
                y += (gain * delayed - y) * 0.01 / timeConstant;
                return y;
            };
        }

        /// <summary>
        /// Runs a tuning on a task, so that a tuner that never returns fails the test.
        /// </summary>
        private static T Within<T>(Func<T> tune)
        {
            var task = Task.Run(tune);
            Assert.True(task.Wait(TimeSpan.FromSeconds(20)), "The tuning did not return.");
            return task.Result;
        }

        [Fact]
        public void PidControllerLimitsFiltersAndResets()
        {
            var pid = new PIDController(2.0, 0.0, 0.0);
            Assert.Throws<ArgumentException>(() => pid.SetOutputLimits(1, 1));
            pid.SetOutputLimits(-1, 1);
            Assert.Equal(1.0, pid.Compute(10, 0));
            Assert.Equal(-1.0, pid.Compute(-10, 0));
            pid.Reset();
            Assert.Equal(0.5, pid.Compute(1, 0.5, 0.5), 6);
        }

        [Fact]
        public void AdaptivePidSwitchesGainsByErrorBand()
        {
            var pid = new AdaptiveErrorPID();
            // Large error: Kp 2 and no integral beyond 1.5 x the threshold.
            Assert.Equal(40.0, pid.Compute(20, 0), 6);
            Assert.Equal((2.0, 0.05, 0.02), pid.GetCurrentParameters());
            pid.Reset();
            // Small error: Kp 0.5, and the integral takes Ki 0.2 over the first 0.01 s.
            Assert.Equal(2.51, pid.Compute(5, 0), 6);
            Assert.Equal(0.5, pid.GetCurrentParameters().Kp);
        }

        [Fact]
        public void AdaptivePidStopsTheIntegralAtTheOutputLimit()
        {
            var pid = new AdaptiveErrorPID();
            pid.SetErrorThresholds(10, 2, 0.5, 0.05, 50, 0.02, 0.1);
            var watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < 1000)
            {
                pid.Compute(30, 25);
                Thread.Sleep(10);
            }
            // Ki 60 (50 boosted) on an error of 5 passes the limit of 100 within about 0.4 s.
            Assert.Equal(100.0, pid._output);
            Assert.InRange(pid._integral, 100.0, 110.0);
        }

        [Fact]
        public void ZieglerNicholsTunesInBothMethods()
        {
            var step = new ZieglerNicholsTuner(ZieglerNicholsTuner.Method.StepResponse).AutoTune(FirstOrderWithLag());
            Assert.InRange(step.Kp, 1e-4, 10);
            // Integral time 2L, with L the plant's 0.2 s dead time after the step at 1 s.
            Assert.InRange(step.Ki, 0.38, 0.44);
            Assert.Equal(step.Ki / 4, step.Kd, 6);
            var critical = new ZieglerNicholsTuner(ZieglerNicholsTuner.Method.CriticalOscillation).AutoTune(FirstOrderWithLag());
            Assert.True(critical.Kp > 0 && critical.Ki > 0 && critical.Kd > 0);
            Assert.Equal(critical.Ki / 4, critical.Kd, 6);
        }

        [Fact]
        public void RelayFeedbackTunesFromTheOscillation()
        {
            var tuner = new RelayFeedbackTuner(null);
            var (kp, ti, td) = Within(() => tuner.AutoTune(FirstOrderWithLag(1.5, 2.0, 30), 0.3, 0.0));
            Assert.True(kp > 0 && ti > 0);
            Assert.Equal(ti / 4, td, 6);
            Assert.Contains(tuner.GetTuningData(), d => d.input < 0);
        }

        [Fact]
        public void RelayFeedbackTakesTheUltimateGainFromTheOscillationAmplitude()
        {
            // A pure dead time of 30 samples with gain 1.5 swings between -0.75 and 0.75 under the
            // relay of 0.5: amplitude 0.75, so Ku = 4 x 0.5 / (pi x 0.75) and Kp = 0.6 Ku.
            var inputs = new Queue<double>();
            var (kp, _, _) = Within(() => new RelayFeedbackTuner(null).AutoTune(u =>
            {
                inputs.Enqueue(u);
                return inputs.Count > 30 ? 1.5 * inputs.Dequeue() : 0;
            }, 0.3, 0.0));
            Assert.Equal(0.6 * 4 * 0.5 / (Math.PI * 0.75), kp, 6);
        }

        [Fact]
        public void RelayFeedbackGivesUpOnAPlantThatDoesNotOscillate()
        {
            var config = new RelayFeedbackTuner.RelayConfig { MaxTime = 0.5 };
            Assert.Equal((1.0, 1.0, 0.1), Within(() => new RelayFeedbackTuner(config).AutoTune(u => 0.0, 1.0, 0.0)));
        }

        [Fact]
        public void PatternRecognitionFindsGainDeadTimeAndTimeConstant()
        {
            // Gain 2, time constant 1 s, dead time 0.2 s: Cohen-Coon gives about Kp 3.5, Ti 0.45, Td 0.07.
            var (kp, ti, td) = new PatternRecognitionTuner().AutoTune(FirstOrderWithLag(), 1.0, 20.0);
            Assert.InRange(kp, 2.5, 4.5);
            Assert.InRange(ti, 0.3, 0.6);
            Assert.InRange(td, 0.04, 0.1);
        }

        [Fact]
        public void GeneticAlgorithmFindsAStableController()
        {
            var (kp, ti, td) = new OptimizationBasedTuner(null).GeneticAlgorithmTune(FirstOrderWithLag(), 1.0, 10.0);
            Assert.True(kp > 0 && ti > 0 && td >= 0);
            // The tuned loop settles at the setpoint on a fresh plant.
            var plant = FirstOrderWithLag();
            double y = 0, integral = 0, previous = 1;
            for (int i = 0; i < 3000; i++)
            {
                double e = 1 - y;
                integral += e * 0.01;
                y = plant(kp * (e + integral / ti + td * (e - previous) / 0.01));
                previous = e;
            }
            Assert.InRange(y, 0.99, 1.01);
        }

        [Fact]
        public void SelfTuningAppliesEachModesGains()
        {
            double FirstOutput(SelfTuningPIDController.TuningMode mode, Func<double, double> plant)
            {
                var controller = new SelfTuningPIDController(5, 5, 5);
                controller.PerformAutoTuning(mode, plant);
                Assert.Equal(mode, controller.GetCurrentTuningMode());
                // On the first run the output is Kp times the error.
                return controller.Compute(1.0, 0.0);
            }

            // Manual mode, or no plant to tune on, keeps the gains the controller was made with.
            Assert.Equal(5.0, FirstOutput(SelfTuningPIDController.TuningMode.Manual, FirstOrderWithLag()));
            Assert.Equal(5.0, FirstOutput(SelfTuningPIDController.TuningMode.ZieglerNichols, null));
            Assert.Equal(new ZieglerNicholsTuner().AutoTune(FirstOrderWithLag(), 0.0, 1.0, 10.0).Kp,
                FirstOutput(SelfTuningPIDController.TuningMode.ZieglerNichols, FirstOrderWithLag()), 9);
            Assert.Equal(new PatternRecognitionTuner().AutoTune(FirstOrderWithLag(), 1.0, 20.0).Kp,
                FirstOutput(SelfTuningPIDController.TuningMode.PatternRecognition, FirstOrderWithLag()), 9);
            Assert.Equal(new OptimizationBasedTuner(null).GeneticAlgorithmTune(FirstOrderWithLag(), 1.0, 10.0).Kp,
                FirstOutput(SelfTuningPIDController.TuningMode.GeneticAlgorithm, FirstOrderWithLag()), 9);
            Assert.NotEqual(1.0, Within(() => FirstOutput(SelfTuningPIDController.TuningMode.RelayFeedback, FirstOrderWithLag(4.0, 4.0))));
        }
    }
}
