/*
 * Implements a PID loop that measures its own time step from the wall clock. Each Compute call
 * takes the seconds elapsed since the previous call and adds a proportional term, an integral kept
 * in _IntegralSum and a derivative of the error. It then optionally clamps and smooths the result.
 * The first call after construction or Reset yields only the proportional part, because no time
 * step exists yet; _FirstRun, _LastTime and _PreviousError carry the state between calls. Limits
 * set by SetOutputLimits both clamp the result and stop the integral from growing while the output
 * sits at a limit, and two events report changed outputs and resets.
 */
using System;
using System.Linq;

namespace IxroNix.Communication.PID
{
    ///<summary>
    ///PIDコントローラーライブラリ
    ///</summary>
    public class PIDController
    {
        private double _Kp;            // 比例ゲイン
        private double _Ki;            // 積分ゲイン
        private double _Kd;            // 微分ゲイン
        /// <summary>
        /// Stores the sum with Ki already multiplied in, so changing Ki later only scales future
        /// increments, not what has accumulated.
        /// </summary>
        private double _IntegralSum;   // 積分項
        private double _PreviousError; // 前回の誤差
        /// <summary>
        /// Last value returned by Compute after limiting and filtering; both the filter and the
        /// windup check read it as the previous output.
        /// </summary>
        private double _Output;        // 出力値
        private double _MinOutput;     // 出力最小値
        private double _MaxOutput;     // 出力最大値
        private bool _UseOutputLimit;   // 出力制限の使用
        private DateTime _LastTime;     // 前回計算時間
        private bool _FirstRun;         // 初回実行フラグ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="kp">比例ゲイン</param>
        /// <param name="ki">積分ゲイン</param>
        /// <param name="kd">微分ゲイン</param>
        public PIDController(double kp, double ki, double kd)
        {
            _Kp = kp;
            _Ki = ki;
            _Kd = kd;
            _IntegralSum = 0.0;
            _PreviousError = 0.0;
            _Output = 0.0;
            // Until SetOutputLimits runs, the bounds span the full double range and
            // _UseOutputLimit keeps them from being applied.
            _MinOutput = double.MinValue;
            _MaxOutput = double.MaxValue;
            _UseOutputLimit = false;
            _FirstRun = true;
        }

        /// <summary>
        /// 出力の制限値を設定します
        /// </summary>
        /// <param name="min">出力最小値</param>
        /// <param name="max">出力最大値</param>
        public void SetOutputLimits(double min, double max)
        {
            // Equal bounds are rejected too, so an active range always has positive width.
            if (min >= max)
            {
                throw new ArgumentException("最小値は最大値より小さい必要があります。");
            }

            _MinOutput = min;
            _MaxOutput = max;
            _UseOutputLimit = true;
        }

        /// <summary>
        /// PID演算を実行します
        /// </summary>
        /// <param name="setpoint">設定値（目標値）</param>
        /// <param name="processVariable">測定値（現在値）</param>
        /// <param name="filterFactor">フィルター係数（0.0～1.0：1.0=フィルターなし）</param>
        /// <returns>制御出力値</returns>
        public double Compute(double setpoint, double processVariable, double filterFactor = 1.0)
        {
            DateTime now = DateTime.Now;
            // Zero on the first run, otherwise wall-clock seconds, so uneven call spacing changes
            // how much the integral and derivative terms weigh.
            double timeDiff = CalculateTimeDifference(now);

            // 前回の出力値を保存
            double previousOutput = _Output;

            // PID計算
            double error = setpoint - processVariable;

            // 比例項
            double pTerm = _Kp * error;

            // 積分項（初回以外かつ経過時間が0.0より大きい場合のみ)
            if (!_FirstRun && timeDiff > 0.0)
            {
                // 積分ウィンドウアップ対策（出力飽和時の積分抑制）
                bool outputSaturated = false;

                if (_UseOutputLimit)
                {
                    // Checks the previous output: at the upper limit a positive error would push
                    // it further up, so the integral is frozen; the lower-limit case mirrors this.
                    if (_Output >= _MaxOutput && error > 0.0)
                    {
                        outputSaturated = true;
                    }
                    else if (_Output <= _MinOutput && error < 0.0)
                    {
                        outputSaturated = true;
                    }
                }

                if (!outputSaturated)
                {
                    // Rectangle-rule step, e.g. Ki 0.5, error 2 and 0.1 s add 0.1 to the sum.
                    _IntegralSum += _Ki * error * timeDiff;
                }
            }

            // 微分項
            double dTerm = 0.0;
            if (!_FirstRun && timeDiff > 0.0)
            {
                // Slope of the error between calls, e.g. error going from 1.0 to 1.2 over 0.1 s
                // with Kd 0.5 gives 0.5 * 0.2 / 0.1 = 1.0.
                dTerm = _Kd * (error - _PreviousError) / timeDiff;
            }

            // PID出力計算
            double output = pTerm + _IntegralSum + dTerm;

            // 出力制限
            if (_UseOutputLimit)
            {
                // The clamp runs before the filter below, which blends the clamped value with the
                // previous output.
                output = Math.Max(_MinOutput, Math.Min(_MaxOutput, output));
            }

            // 出力フィルター適用
            if (filterFactor > 1.0)
            {
                filterFactor = 1.0;
            }
            if (filterFactor < 0.0)
            {
                filterFactor = 0.0;
            }

            if (filterFactor < 1.0)
            {
                // Exponential smoothing against the previous output: factor 0.25, previous 4 and
                // new 8 give 0.25*8 + 0.75*4 = 5.
                _Output = (filterFactor * output) + ((1.0 - filterFactor) * _Output);
            }
            else
            {
                _Output = output;
            }

            // 状態保存
            _PreviousError = error;
            _FirstRun = false;
            // _LastTime is written only here, so the first timed interval starts at the first
            // Compute, not at construction.
            _LastTime = now;

            // イベント発火
            if (_Output != previousOutput)
            {
                // Raised only when the returned value differs from the previous one, so a steady
                // output raises nothing.
                OnCompute?.Invoke(setpoint, processVariable, _Output);
            }

            return _Output;
        }

        /// <summary>
        /// 前回計算時からの経過時間（秒）を求めます
        /// </summary>
        /// <param name="now">現在時刻</param>
        /// <returns>経過時間（初回は0.0）</returns>
        private double CalculateTimeDifference(DateTime now)
        {
            if (_FirstRun)
            {
                return 0.0;
            }

            // A clock set backwards gives a negative value, which Compute handles like the first
            // run by skipping the integral and derivative terms.
            return (now - _LastTime).TotalSeconds;
        }

        /// <summary>
        /// PIDコントローラーのゲインを設定します
        /// </summary>
        /// <param name="kp">比例ゲイン</param>
        /// <param name="ki">積分ゲイン</param>
        /// <param name="kd">微分ゲイン</param>
        public void SetParameters(double kp, double ki, double kd)
        {
            _Kp = kp;
            _Ki = ki;
            _Kd = kd;
        }

        /// <summary>
        /// 積分値をリセットします
        /// </summary>
        public void Reset()
        {
            // Gains and output limits survive a reset; only the running state is cleared.
            _IntegralSum = 0.0;
            _PreviousError = 0.0;
            _Output = 0.0;
            // Setting _FirstRun makes the stale _LastTime harmless, since the next Compute does
            // not read it.
            _FirstRun = true;
            OnReset?.Invoke();
        }

        /// <summary>
        /// 比例ゲイン (Kp)
        /// </summary>
        public double Kp
        {
            get { return _Kp; }
            set { _Kp = value; }
        }

        /// <summary>
        /// 積分ゲイン (Ki)
        /// </summary>
        private double Ki
        {
            get { return _Ki; }
            set { _Ki = value; }
        }

        /// <summary>
        /// 微分ゲイン (Kd)
        /// </summary>
        private double Kd
        {
            get { return _Kd; }
            set { _Kd = value; }
        }

        /// <summary>
        /// 積分項の累積値
        /// </summary>
        public double Integral
        {
            // Already includes Ki, so this is the integral contribution to the output itself.
            get { return _IntegralSum; }
        }

        /// <summary>
        /// 現在の出力値
        /// </summary>
        public double Output
        {
            get { return _Output; }
        }

        /// <summary>
        /// PID出力計算時イベント
        /// </summary>
        public event Action<double, double, double> OnCompute;

        /// <summary>
        /// リセット時イベント
        /// </summary>
        public event Action OnReset;
    }
}
