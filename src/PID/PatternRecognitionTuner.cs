using System;
using System.Collections.Generic;
using System.Linq;

namespace IxroNix.Communication.PID
{
    /// <summary>
    /// パターン認識法によるPIDパラメータ自動チューニング：ステップ応答を記録し、一次遅れ＋むだ時間の
    /// パターン（ゲイン、むだ時間、時定数）を認識してコーエン・クーン法で調整する
    /// </summary>
    public class PatternRecognitionTuner
    {
        private readonly double _timeStep = 0.01;
        private readonly List<(double time, double output)> _responseData = new List<(double, double)>();

        /// <summary>
        /// ステップ応答を記録してPIDパラメータを計算
        /// </summary>
        /// <param name="systemModel">制御対象モデル（呼び出し毎に1ステップ進む）</param>
        /// <param name="stepAmplitude">ステップ振幅</param>
        /// <param name="duration">試料時間（秒）</param>
        /// <returns>Kp, 積分時間, 微分時間のタプル</returns>
        public (double Kp, double Ki, double Kd) AutoTune(Func<double, double> systemModel, double stepAmplitude = 1.0, double duration = 20.0)
        {
            _responseData.Clear();
            // The step is applied at t=1.0 s; the samples before it give the baseline.
            for (var time = 0.0; time <= duration; time += _timeStep)
            {
                _responseData.Add((time, systemModel(time >= 1.0 ? stepAmplitude : 0.0)));
            }
            return RecognizePattern(stepAmplitude);
        }

        /// <summary>
        /// 応答パターンからゲイン・むだ時間・時定数を求め、PIDパラメータを算出
        /// </summary>
        private (double Kp, double Ki, double Kd) RecognizePattern(double stepAmplitude)
        {
            var before = _responseData.Where(d => d.time < 1.0).ToList();
            var after = _responseData.Where(d => d.time >= 1.0).ToList();
            if (before.Count == 0 || after.Count < 10 || stepAmplitude == 0)
            {
                return (1.0, 1.0, 0.1); // デフォルト値
            }

            var yBase = before[before.Count - 1].output;
            // The final value is the mean of the last tenth of the response.
            var yFinal = after.Skip(after.Count * 9 / 10).Average(d => d.output);
            var change = yFinal - yBase;
            // ゲイン
            var gain = change / stepAmplitude;
            if (Math.Abs(change) < 1e-9)
            {
                return (1.0, 1.0, 0.1);
            }

            // Two points of the reaction curve, 28.3 % and 63.2 % of the change, give the time
            // constant and the dead time of a first-order-plus-dead-time pattern.
            var t28 = TimeToReach(after, yBase, change, 0.283);
            var t63 = TimeToReach(after, yBase, change, 0.632);
            var timeConstant = Math.Max(1.5 * (t63 - t28), _timeStep);
            var deadTime = Math.Max(t63 - timeConstant, _timeStep);

            // コーエン・クーン法
            var ratio = deadTime / timeConstant;
            var Kp = (timeConstant / (gain * deadTime)) * (4.0 / 3.0 + ratio / 4.0);
            var Ki = deadTime * (32 + 6 * ratio) / (13 + 8 * ratio); // 積分時間
            var Kd = 4 * deadTime / (11 + 2 * ratio);                  // 微分時間
            return (Kp, Ki, Kd);
        }

        private double TimeToReach(List<(double time, double output)> response, double yBase, double change, double fraction)
        {
            foreach (var sample in response)
            {
                if ((sample.output - yBase) / change >= fraction)
                {
                    return sample.time - 1.0;
                }
            }
            return response[response.Count - 1].time - 1.0;
        }
    }
}
