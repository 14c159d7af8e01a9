/*
 * Estimates PID settings by relay-feedback oscillation. AutoTune drives a caller-supplied plant
 * function with a square wave of plus or minus Amplitude, flipping whenever the plant output
 * leaves a hysteresis band around the setpoint, and logs every sample. Each switch back to the
 * positive level is timed, and from the second one on those times feed CalculatePIDParameters.
 * That method takes their mean spacing as the ultimate period and half the peak-to-peak output
 * swing as the process gain. It applies the Ziegler–Nichols ultimate-cycle rules and returns gain,
 * integral time and derivative time; every list is cleared at the start of AutoTune, so an
 * instance holds only the latest run.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxroNix.Communication.PID
{
    /// <summary>
    /// リレーフィードバック法コントローラー
    /// </summary>
    public class RelayFeedbackTuner
    {
        public RelayConfig _config;
        /// <summary>
        /// One row per loop pass: elapsed seconds, relay level applied and plant output returned.
        /// </summary>
        private readonly List<(double time, double input, double output)> _tuningData;
        /// <summary>
        /// Times of every switch from the negative to the positive relay level; only its first
        /// entry is read later, as the start of the measured oscillation.
        /// </summary>
        private readonly List<double> _crossingTimes;
        /// <summary>
        /// This list keeps crossing times only from the second recorded crossing onward.
        /// CalculatePIDParameters reads it instead of _crossingTimes.
        /// </summary>
        private readonly List<double> _cycleCrossingTimes;
        private readonly List<double> _halfPeriodHistory;

        /// <summary>
        /// リレーフィードバックコントローラーのコンストラクタ
        /// </summary>
        /// <param name="config">リレー設定</param>
        public RelayFeedbackTuner(RelayConfig config = null)
        {
            _crossingTimes = new List<double>();
            _cycleCrossingTimes = new List<double>();
            _halfPeriodHistory = new List<double>();
            _config = config ?? new RelayConfig();
            _tuningData = new List<(double, double, double)>();
        }

        /// <summary>
        /// リレーフィードバックによるPIDパラメータの自動調整
        /// </summary>
        /// <param name="plant">被制御対象</param>
        /// <param name="setpoint">目標値</param>
        /// <param name="initialOutput">初期出力</param>
        /// <returns>Kp, Ki, Kdのタプル</returns>
        public (double Kp, double Ki, double Kd) AutoTune(
            Func<double, double> plant,
            double setpoint = 1.0,
            double initialOutput = 0.0)
        {
            var output = initialOutput;
            // Starts at +Amplitude, so the first switch can only be downward, once the output
            // exceeds setpoint plus Hysteresis.
            var relayState = _config.Amplitude;
            var isPositiveCycle = true;

            // チューニングデータリセット
            _tuningData.Clear();
            _crossingTimes.Clear();
            _cycleCrossingTimes.Clear();
            _halfPeriodHistory.Clear();

            // 測定開始
            var startTime = DateTime.Now;
            var cycleCount = 0;

            // The loop ends after MaxCycles completed cycles, or after MaxTime seconds for a plant
            // that never oscillates across the hysteresis band.
            while (cycleCount < _config.MaxCycles && (DateTime.Now - startTime).TotalSeconds < _config.MaxTime)
            {
                // Real elapsed time, so the recorded periods depend on how fast plant runs as well
                // as on the values it returns.
                var currentTime = (DateTime.Now - startTime).TotalSeconds;
                var error = setpoint - output;

                // リレー動作判定
                if (isPositiveCycle && error < -_config.Hysteresis)
                {
                    // The output is above the band, since the error is below -Hysteresis, so the
                    // relay goes negative.
                    relayState = -_config.Amplitude;
                    isPositiveCycle = false;
                }
                else if (!isPositiveCycle && error > _config.Hysteresis)
                {
                    relayState = _config.Amplitude;
                    isPositiveCycle = true;

                    // ゼロクロス検出（サイクル完了）
                    _crossingTimes.Add(currentTime);
                    // 安定サイクルの時刻記録
                    if (_crossingTimes.Count > 1)
                    {
                        // The first upward switch is not counted; each later one adds a time and
                        // completes a cycle, so MaxCycles 10 needs 11 upward switches.
                        _cycleCrossingTimes.Add(_crossingTimes[_crossingTimes.Count - 1]);
                        cycleCount++;
                    }
                }

                // プロセスシミュレーション（ユーザー提供の伝達関数使用）
                output = plant(relayState);

                // データ記録
                _tuningData.Add((currentTime, relayState, output));

                // Short busy-wait between samples; the loop never sleeps, so it keeps a thread
                // busy for up to MaxTime seconds.
                System.Threading.Thread.SpinWait(10);
            }

            // パラメータ計算
            return CalculatePIDParameters();
        }

        /// <summary>
        /// データ分析とパラメータ計算
        /// </summary>
        private (double Kp, double Ki, double Kd) CalculatePIDParameters()
        {
            // Fewer than two cycle times give no spacing, so fixed fallback values are returned.
            if (_cycleCrossingTimes.Count < 2)
            {
                return (1.0, 1.0, 0.1);
            }

            // 平均期間計算
            var averagePeriod = _cycleCrossingTimes.Average();

            // 平均周期（記録時刻の差分から推定）
            if (_cycleCrossingTimes.Count > 1)
            {
                // The difference of the two averages equals (last - first)/(n-1), the mean
                // spacing; times 2.0, 4.1 and 6.0 give (6.0 - 2.0)/2 = 2.0 s.
                averagePeriod = _cycleCrossingTimes.Skip(1).Average() -
                               _cycleCrossingTimes.Take(_cycleCrossingTimes.Count - 1).Average();
            }

            // 理論値計算（理想継電器系の場合）
            var ultimateGain = 4 * _config.Amplitude / Math.PI / CalculateProcessGain();
            // Ultimate gain is the ideal-relay describing function 4·Amplitude/(π·a), where a is
            // the output amplitude; Amplitude 0.5 and a 0.25 give about 2.55.
            var ultimatePeriod = averagePeriod;

            // PIDパラメータ計算（比例ゲイン・積分時間・微分時間）
            var Kp = 0.6 * ultimateGain;
            // These are the integral and derivative times Pu/2 and Pu/8, not gains;
            // SelfTuningPIDController converts them.
            var Ki = ultimatePeriod / 2;
            var Kd = ultimatePeriod / 8;

            return (Kp, Ki, Kd);
        }

        /// <summary>
        /// プロセスゲイン推定
        /// </summary>
        private double CalculateProcessGain()
        {
            // Only reached once two cycle times exist, so _crossingTimes then holds at least three
            // entries and index 0 below is valid.
            if (_tuningData.Count < 10)
            {
                return 1.0;
            }

            // 最初のサイクル完了後の振動のみ（過渡応答を除く）
            var outputValues = _tuningData.Where(d => d.time >= _crossingTimes[0]).Select(d => d.output).ToList();
            // Half the peak-to-peak swing after the first upward switch, e.g. max 1.3 and min 0.8
            // give 0.25.
            var outputAmplitude = (outputValues.Max() - outputValues.Min()) / 2;

            // 出力振幅（ピーク・ツー・ピークの半分）をプロセスゲインとして使用
            return outputAmplitude;
        }

        /// <summary>
        /// チューニングプロセスのデータ取得
        /// </summary>
        public IReadOnlyList<(double time, double input, double output)> GetTuningData()
        {
            // Read-only wrapper over the live list, so a later AutoTune clears and refills what a
            // caller holds.
            return _tuningData.AsReadOnly();
        }

        /// <summary>
        /// RelayFeedbackConfig設定クラス
        /// </summary>
        public class RelayConfig
        {
            /// <summary>
            /// リレー操作量振幅
            /// </summary>
            public double Amplitude { get; set; } = 0.5;

            /// <summary>
            /// ヒステリシス幅（不安定振動抑制）
            /// </summary>
            public double Hysteresis { get; set; } = 0.01;

            /// <summary>
            /// 最大測定サイクル数
            /// </summary>
            public int MaxCycles { get; set; } = 10;

            /// <summary>
            /// 最大測定時間（秒）
            /// </summary>
            public double MaxTime { get; set; } = 60;
        }
    }
}
