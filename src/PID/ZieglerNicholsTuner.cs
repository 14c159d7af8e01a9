/*
 * Derives PID settings from a model function by Ziegler–Nichols rules, in one of two ways chosen
 * at construction. The step-response path samples the model every 0.01 s with a step at 1 s, then
 * reads gain, dead time and time constant off the steepest point of the curve. The
 * critical-oscillation path bisects for the gain at which a simulated unity-setpoint loop passes
 * an oscillation test, then measures the spacing of response peaks at that gain. Both return
 * proportional gain, integral time and derivative time, and only the step-response path stores
 * samples for GetResponseData.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxroNix.Communication.PID
{
    /// <summary>
    /// ジグラー・ニコルス法によるPIDパラメータ自動チューニング
    /// </summary>
    public class ZieglerNicholsTuner
    {
        public enum Method
        {
            StepResponse,     // ステップ応答法
            CriticalOscillation // 限界感度法
        }

        private Method _method;
        /// <summary>
        /// Filled only by the step-response path and cleared at the start of every AutoTune call.
        /// </summary>
        private List<(double time, double output)> _responseData;
        /// <summary>
        /// Sample spacing in seconds for every simulated loop and the divisor of each slope
        /// estimate.
        /// </summary>
        private double _timeStep;

        /// <summary>
        /// ジグラー・ニコルス法ライブラリのコンストラクタ
        /// </summary>
        /// <param name="method">チューニング方法の選択</param>
        public ZieglerNicholsTuner(Method method = Method.StepResponse)
        {
            _timeStep = 0.01;
            _method = method;
            _responseData = new List<(double, double)>();
        }

        /// <summary>
        /// 制御対象のモデルを解析し、PIDパラメータを計算
        /// </summary>
        /// <param name="systemModel">制御対象の伝達関数モデル</param>
        /// <param name="initialOutput">制御出力の初期値</param>
        /// <param name="stepAmplitude">ステップ応答試料振幅</param>
        /// <param name="duration">試料時間（秒）</param>
        /// <returns>Kp, Ki, Kdのタプル</returns>
        public (double Kp, double Ki, double Kd) AutoTune(Func<double, double> systemModel, double initialOutput = 0.0, double stepAmplitude = 1.0, double duration = 10.0)
        {
            _responseData.Clear();
            if (_method == Method.StepResponse)
            {
                return PerformStepResponseAnalysis(systemModel, initialOutput, stepAmplitude, duration);
            }
            else
            {
                return PerformCriticalOscillationAnalysis(systemModel, initialOutput, duration);
            }
        }

        /// <summary>
        /// ステップ応答法によるPID計算
        /// </summary>
        /// <param name="systemModel">制御対象モデル</param>
        /// <param name="initialOutput">制御出力の初期値</param>
        /// <param name="stepAmplitude">ステップ応答試料振幅</param>
        /// <param name="duration">試料時間（秒）</param>
        private (double Kp, double Ki, double Kd) PerformStepResponseAnalysis(Func<double, double> systemModel, double initialOutput, double stepAmplitude, double duration)
        {
            var currentTime = 0.0;

            while (currentTime <= duration)
            {
                // The input stays at initialOutput for the first simulated second, then steps up
                // by stepAmplitude; a duration of 10 gives about 1000 samples.
                var output = currentTime >= 1.0 ? initialOutput + stepAmplitude : initialOutput;
                // The model is called once per sample with no time argument, so any dynamics have
                // to live in state held by the function itself.
                var response = systemModel(output);
                _responseData.Add((currentTime, response));
                currentTime += _timeStep;
            }

            //応答曲線解析
            return AnalyzeStepResponse();
        }

        /// <summary>
        /// 応答曲線を分析し、PIDパラメータを算出
        /// </summary>
        private (double Kp, double Ki, double Kd) AnalyzeStepResponse()
        {
            // Too few samples to find a slope, so fixed fallback values are returned.
            if (_responseData.Count < 10)
            {
                return (1.0, 1.0, 0.1); // デフォルト値
            }

            // 最終値
            var finalValue = _responseData[_responseData.Count - 1].output;

            // 基準値
            var yBase = _responseData[0].output;
            // ゲイン計算
            var processGain = (finalValue - yBase) / 1.0;

            // 最大変化率の探索
            var maxInclination = 0.0;
            // Time and value of the steepest rising sample; both stay 0 if the response never
            // rises.
            var inclinationX = 0.0;
            var inclinationY = 0.0;

            // Backward differences from the second sample to the next-to-last, so the final
            // sample's slope is not checked; outputs 0.40 then 0.42 give 2.0 per second.
            for (int i = 1; i < _responseData.Count - 1; i++)
            {
                var inclination = (_responseData[i].output - _responseData[i - 1].output) / _timeStep;
                if (inclination > maxInclination)
                {
                    maxInclination = inclination;
                    inclinationX = _responseData[i].time;
                    inclinationY = _responseData[i].output;
                }
            }

            // 遅延時間 L（ステップを印加した最初の試料の時刻から）
            var deadTime = inclinationX - _responseData.FirstOrDefault(d => d.time >= 1.0).time;
            // 出力が上昇しない、または遅延のない応答では L を求められない
            if (maxInclination <= 0 || deadTime <= 0)
            {
                // Fallback when dead time or slope cannot be found.
                return (1.0, 1.0, 0.1); // デフォルト値
            }
            // 変化率最大時点の変化量を最大変化率で割った値
            var timeConstant = (inclinationY - yBase) / maxInclination;

            // パラメータ計算（ジグラー・ニコルス方式）
            var Kp = (1.2 * timeConstant) / (processGain * deadTime);
            // T is the rise at the steepest point divided by the slope (e.g. 0.6/2.0 = 0.3 s), and
            // Kp = 1.2T/(K·L), so K 1.0, L 0.2 s and T 0.3 s give 1.8; this value and the next are
            // times in seconds, not gains.
            var Ki = 2 * deadTime;   // 積分時間 = 2L
            var Kd = 0.5 * deadTime; // 微分時間 = 0.5L

            return (Kp, Ki, Kd);
        }

        /// <summary>
        /// 限界感度法による解析
        /// </summary>
        /// <param name="systemModel">制御対象モデル</param>
        /// <param name="initialOutput">制御出力の初期値</param>
        /// <param name="duration">試料時間（秒）</param>
        private (double Kp, double Ki, double Kd) PerformCriticalOscillationAnalysis(Func<double, double> systemModel, double initialOutput, double duration)
        {
            // Both helpers simulate a closed loop with the setpoint fixed at 1.0; initialOutput
            // only sets the starting response.
            var criticalGain = CalculateCriticalGain(systemModel, initialOutput, duration);
            var ultimatePeriod = CalculateUltimatePeriod(systemModel, initialOutput, criticalGain, duration);

            // ジグラー・ニコルス限界感度法パラメータ
            var Kp = 0.6 * criticalGain;
            // Pu/2 and Pu/8 are the integral and derivative times.
            var Ki = ultimatePeriod / 2;
            var Kd = ultimatePeriod / 8;

            return (Kp, Ki, Kd);
        }

        /// <summary>
        /// 限界ゲイン計算
        /// </summary>
        private double CalculateCriticalGain(Func<double, double> systemModel, double initialOutput, double duration)
        {
            // Bisection over 0.1 to 10: the width 9.9 halves each pass and falls below 0.01 after
            // 10 passes (9.9/1024 ≈ 0.0097), so the 20-pass cap is never reached.
            var Kp = 0.1;
            var Kp_max = 10.0;
            var tolerance = 0.01;
            var stepAmplitude = 0.1;

            for (int i = 0; i < 20; i++) // 反復探索
            {
                var testGain = (Kp + Kp_max) / 2;

                // A passing test raises the lower bound; otherwise the upper bound comes down.
                if (TestContinuousOscillation(systemModel, initialOutput, testGain, duration, stepAmplitude))
                {
                    Kp = testGain; // ゲインを大きくする
                }
                else
                {
                    Kp_max = testGain;
                }

                if (Kp_max - Kp < tolerance)
                {
                    break; // 収束判定
                }
            }

            // Midpoint of the final interval.
            return (Kp + Kp_max) / 2;
        }

        /// <summary>
        /// 連続振動テスト
        /// </summary>
        private bool TestContinuousOscillation(Func<double, double> systemModel, double initialOutput, double closedLoopGain, double duration, double stepAmplitude)
        {
            // 安定性評価用の簡易テスト
            var response = initialOutput;
            List<double> responseHistory = new List<double>();
            var currentTime = 0.0;

            while (currentTime <= duration)
            {
                // Each step feeds the model the error against 1.0 times the test gain, and the
                // model's return becomes the next response.
                var feedback = 1.0 - response; // エラー
                var output = closedLoopGain * feedback;
                response = systemModel(output);
                responseHistory.Add(response);
                currentTime += _timeStep;
            }

            // 振幅抑制確認
            return IsContinuousOscillation(responseHistory, stepAmplitude);
        }

        /// <summary>
        /// 連続的挙動判定
        /// </summary>
        /// <param name="responses">応答值リスト</param>
        /// <param name="threshold">判定絶対値</param>
        private bool IsContinuousOscillation(List<double> responses, double threshold)
        {
            // Fewer than 50 samples count as no oscillation, which with a 0.01 s step means any
            // duration under about 0.5 s.
            if (responses.Count < 50)
            {
                return false;
            }

            // Compares the second stored response, not the first, with the mean below.
            var firstResponse = responses[1]; // 初期値

            // 判定期間での指標計算
            var average = 0.0;
            foreach (var r in responses)
            {
                average += r;
            }
            // The test passes when the second sample is within threshold times the mean of the
            // mean: threshold 0.1, mean 2.0 and sample 1.9 give 0.1 < 0.2, so true; a mean of zero
            // or less makes the bound non-positive, so the test is then false.
            average /= responses.Count;

            // 初期値とのずれが閾値未満なら抑制
            return System.Math.Abs(firstResponse - average) < threshold * average;
        }

        /// <summary>
        /// 限界振動周期計算
        /// </summary>
        private double CalculateUltimatePeriod(Func<double, double> systemModel, double initialOutput, double criticalGain, double duration)
        {
            List<double> cycles = new List<double>();
            var response = initialOutput;
            // Starting at double.MinValue means the first response can never count as falling, so
            // no peak is recorded at the first step.
            var previousState = double.MinValue;
            var bPositive = true;

            var currentTime = 0.0;

            while (currentTime <= duration)
            {
                var feedback = 1.0 - response;
                var output = criticalGain * feedback;
                response = systemModel(output);

                // ピーク検出で周期測定
                if (bPositive && response < previousState)
                {
                    // When the response first falls, the previous sample's time is recorded as a
                    // peak; the flag rearms once the response rises again, so each hump yields one
                    // time.
                    cycles.Add(currentTime - _timeStep);
                    bPositive = false;
                }
                else if (!bPositive && response > previousState)
                {
                    bPositive = true;
                }

                previousState = response;
                currentTime += _timeStep;
            }

            // 平均周期算出
            if (cycles.Count >= 2)
            {
                var cyclepart = 0.0;
                // The gaps telescope to last minus first; peaks at 0.5, 1.5 and 2.6 s give 2.1/2 =
                // 1.05 s.
                for (int i = 1; i < cycles.Count; i++)
                {
                    cyclepart += cycles[i] - cycles[i - 1];
                }

                return cyclepart / (cycles.Count - 1);
            }

            // Fewer than two peaks give no spacing, so 1.0 s is returned.
            return 1.0; // デフォルト値
        }

        /// <summary>
        /// 応答データ取得
        /// </summary>
        public IReadOnlyList<(double time, double output)> GetResponseData()
        {
            // Read-only wrapper over the live list, so a later AutoTune clears what a caller
            // holds.
            return _responseData.AsReadOnly();
        }
    }
}
