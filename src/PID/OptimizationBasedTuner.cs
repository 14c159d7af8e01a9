/*
 * Tunes PID gains with a genetic algorithm. GeneticAlgorithmTune draws a random population of (Kp,
 * integral time, derivative time) candidates, scores each with Simulate against the caller's plant
 * model, and breeds each next generation from the ranked list. Simulate drives the model with zero
 * input, then closes the loop and sums the time-weighted absolute error. The lowest-cost candidate
 * seen in any generation is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxroNix.Communication.PID
{
    /// <summary>
    /// 遺伝的アルゴリズムによるPIDパラメータ最適化：各候補 (Kp, 積分時間, 微分時間) を制御対象モデル上で
    /// 閉ループ模擬し、時間重み付き絶対誤差積分 (ITAE) の小さいものを選ぶ
    /// </summary>
    public class OptimizationBasedTuner
    {
        private readonly OptimizationConfig _config;
        /// <summary>
        /// At 0.01 s per step, a 10 s duration gives about a thousand model calls for settling and
        /// another thousand for scoring, per candidate.
        /// </summary>
        private readonly double _timeStep = 0.01;

        public OptimizationBasedTuner(OptimizationConfig config = null)
        {
            _config = config ?? new OptimizationConfig();
        }

        /// <summary>
        /// 遺伝的アルゴリズムによるチューニング
        /// </summary>
        /// <param name="systemModel">制御対象モデル</param>
        /// <param name="setpoint">目標値</param>
        /// <param name="duration">各候補の模擬時間（秒）</param>
        /// <returns>Kp, 積分時間, 微分時間のタプル</returns>
        public (double Kp, double Ki, double Kd) GeneticAlgorithmTune(Func<double, double> systemModel, double setpoint = 1.0, double duration = 10.0)
        {
            var random = new Random(_config.Seed);
            var population = Enumerable.Range(0, _config.PopulationSize).Select(_ => RandomCandidate(random)).ToList();
            // PopulationSize must be at least 1 here; with Generations at 0 this untested random
            // candidate is returned.
            var best = population[0];
            var bestCost = double.MaxValue;

            for (int generation = 0; generation < _config.Generations; generation++)
            {
                var ranked = population.Select(c => (candidate: c, cost: Simulate(systemModel, c, setpoint, duration)))
                                       .OrderBy(r => r.cost).ToList();
                // Strict comparison: if every candidate diverges, each cost is double.MaxValue and
                // best stays the first random candidate.
                if (ranked[0].cost < bestCost)
                {
                    best = ranked[0].candidate;
                    bestCost = ranked[0].cost;
                }

                // The two best pass on unchanged; the rest are children of tournament winners.
                var next = ranked.Take(2).Select(r => r.candidate).ToList();
                while (next.Count < _config.PopulationSize)
                {
                    var a = Tournament(ranked, random);
                    var b = Tournament(ranked, random);
                    var w = random.NextDouble();
                    // Blend crossover per gene: with w = 0.3, a.Kp = 2 and b.Kp = 4, the child's
                    // Kp is 0.6 + 2.8 = 3.4.
                    var child = (Kp: w * a.Kp + (1 - w) * b.Kp, Ti: w * a.Ti + (1 - w) * b.Ti, Td: w * a.Td + (1 - w) * b.Td);
                    if (random.NextDouble() < _config.MutationRate)
                    {
                        // Each gene is scaled by 0.5 to 1.5; Kp and Ti are floored at 0.01, which
                        // keeps Ti above zero for the integral term's division.
                        child = (Math.Max(0.01, child.Kp * (0.5 + random.NextDouble())),
                                 Math.Max(0.01, child.Ti * (0.5 + random.NextDouble())),
                                 child.Td * (0.5 + random.NextDouble()));
                    }
                    next.Add(child);
                }
                population = next;
            }

            return best;
        }

        private static (double Kp, double Ti, double Td) RandomCandidate(Random random)
        {
            // Kp and Ti fall between 0.01 and 10.01, Td between 0 and 0.2.
            return (0.01 + random.NextDouble() * 10, 0.01 + random.NextDouble() * 10, random.NextDouble() * 0.2);
        }

        private static (double Kp, double Ti, double Td) Tournament(List<((double Kp, double Ti, double Td) candidate, double cost)> ranked, Random random)
        {
            var a = ranked[random.Next(ranked.Count)];
            var b = ranked[random.Next(ranked.Count)];
            // Both picks are drawn with replacement; the lower cost wins and a tie goes to the
            // first pick.
            return a.cost <= b.cost ? a.candidate : b.candidate;
        }

        /// <summary>
        /// 閉ループ模擬によるITAE評価（発散は最大値）
        /// </summary>
        private double Simulate(Func<double, double> systemModel, (double Kp, double Ti, double Td) c, double setpoint, double duration)
        {
            // The model keeps its state between calls, so it is first let settle with no input:
            // each candidate then answers a step from rest.
            var y = 0.0;
            for (var time = 0.0; time <= duration; time += _timeStep)
            {
                y = systemModel(0.0);
            }
            var integral = 0.0;
            // Starting previousError at the first error makes the first derivative term zero.
            var previousError = setpoint - y;
            var cost = 0.0;
            for (var time = 0.0; time <= duration; time += _timeStep)
            {
                var error = setpoint - y;
                integral += error * _timeStep;
                // Control law u = Kp·(e + ∫e/Ti + Td·Δe/Δt); the model's return is the output for
                // the next step.
                y = systemModel(c.Kp * (error + integral / c.Ti + c.Td * (error - previousError) / _timeStep));
                previousError = error;
                // Later errors weigh more: an error of 0.5 at t = 2 s adds 0.5·2·0.01 = 0.01.
                cost += time * Math.Abs(error) * _timeStep;
                // The divergence bound is 100 for setpoints up to 1 in size, otherwise 100 times
                // the setpoint's size, such as 500 for a setpoint of 5.
                if (double.IsNaN(y) || Math.Abs(y) > 100 * Math.Max(1.0, Math.Abs(setpoint)))
                {
                    return double.MaxValue;
                }
            }
            return cost;
        }

        /// <summary>
        /// 遺伝的アルゴリズム設定クラス
        /// </summary>
        public class OptimizationConfig
        {
            /// <summary>
            /// 個体数
            /// </summary>
            public int PopulationSize { get; set; } = 20;

            /// <summary>
            /// 世代数
            /// </summary>
            public int Generations { get; set; } = 20;

            /// <summary>
            /// 突然変異率
            /// </summary>
            public double MutationRate { get; set; } = 0.2;

            /// <summary>
            /// 乱数シード（同じシードは同じ結果）
            /// </summary>
            public int Seed { get; set; } = 1;
        }
    }
}
