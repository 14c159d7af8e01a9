/*
 * Computes a clamped PID output from a setpoint and a measured value, choosing one of two gain
 * sets by whether the absolute error exceeds a threshold. Compute drives each step:
 * AdjustParameters picks the gains, UpdateIntegral adds to the stored integral, and
 * CalculateDerivativeTerm takes the derivative. Compute then clamps the sum and shifts the error
 * history. The gains, integral, last two errors, last output and the previous call's wall-clock
 * time persist between calls, so results depend on how often Compute is called. Reset clears the
 * integral, error history and first-run flag, but leaves the gains, output and limits.
 */
using System;

namespace IxroNix.Communication.PID
{
    /// <summary>
    /// 基于误差大小动态调整参数的PID控制器
    /// </summary>
    public class AdaptiveErrorPID
    {
        public double _kp { get; private set; }           // 当前比例参数
        public double _ki { get; private set; }           // 当前积分参数
        public double _kd { get; private set; }           // 当前微分参数

        public double _output { get; private set; }       // 当前输出
        public double _integral { get; private set; }     // 积分项
        public double _prevError { get; private set; }    // 上一次误差
        public double _prevPrevError { get; private set; } // 上上次误差

        /// <summary>
        /// Compared with a strict greater-than, so with the default 10 an error of exactly 10 uses
        /// the small-error gains. UpdateIntegral also freezes the integral above 1.5 times this
        /// value.
        /// </summary>
        public double _errorThreshold = 10;      // 误差阈值
        public double _kpLargeError = 2;         // 大误差时的比例参数
        public double _kpSmallError = 0.5;       // 小误差时的比例参数
        public double _kiLargeError = 0.05;      // 大误差时的积分参数
        public double _kiSmallError = 0.2;       // 小误差时的积分参数
        public double _kdLargeError = 0.02;      // 大误差时的微分参数
        public double _kdSmallError = 0.1;       // 小误差时的微分参数

        public double _outputMin { get; private set; } = -100;  // 输出最小值
        public double _outputMax { get; private set; } = 100;   // 输出最大值

        private DateTime _lastTime;                // 上一次计算时间
        private bool _isFirstRun = true;           // 是否第一次运行

        public event Action<double, double, double> OnCompute;  // 计算完成事件
        public event Action OnReset;                            // 重置事件

        /// <summary>
        /// 初始化自适应PID控制器
        /// </summary>
        public AdaptiveErrorPID()
        {
            Reset();
        }

        /// <summary>
        /// 计算PID输出并根据误差动态调整参数
        /// </summary>
        /// <param name="setpoint">设定值</param>
        /// <param name="processVariable">过程变量</param>
        /// <returns>控制器输出</returns>
        public double Compute(double setpoint, double processVariable)
        {
            DateTime now = DateTime.Now;
            // The first call has no earlier timestamp, so it uses a fixed 0.01 s step. After that
            // the step is the real gap between calls.
            double deltaTime = _isFirstRun ? 0.01 : (now - _lastTime).TotalSeconds;
            _lastTime = now;

            // Saved before it is overwritten so the event below fires only when the output
            // changes.
            double previousOutput = _output;
            double error = setpoint - processVariable;
            double absError = Math.Abs(error);

            // 根据误差大小调整PID参数
            AdjustParameters(absError);

            // 比例项
            double proportionalTerm = _kp * error;

            // 积分项 - 带抗饱和处理
            UpdateIntegral(error, deltaTime, absError);

            // 微分项
            double derivativeTerm = CalculateDerivativeTerm(error, deltaTime);
            // Cleared only after the derivative is taken, so CalculateDerivativeTerm still sees a
            // first run and returns 0 while _prevError holds no real sample.
            _isFirstRun = false;

            // PID 总输出
            _output = proportionalTerm + _integral + derivativeTerm;

            // 输出限幅
            _output = Math.Max(_outputMin, Math.Min(_outputMax, _output));

            // 更新历史误差记录
            _prevPrevError = _prevError;
            // This shift must come after AdjustParameters, which reads the errors of the two
            // previous calls rather than the current one.
            _prevError = error;

            // 触发事件
            if (_output != previousOutput)
            {
                // Reset leaves _output as it was, so the first call after a reset raises the event
                // only if it differs from the pre-reset output.
                OnCompute?.Invoke(setpoint, processVariable, _output);
            }

            return _output;
        }

        /// <summary>
        /// 根据误差大小调整PID参数
        /// </summary>
        /// <param name="absError">绝对误差值</param>
        private void AdjustParameters(double absError)
        {
            if (absError > _errorThreshold)
            {
                // 大误差时使用大误差参数
                _kp = _kpLargeError;
                _ki = _kiLargeError;
                _kd = _kdLargeError;
            }
            else
            {
                // 小误差时使用小误差参数
                _kp = _kpSmallError;
                _ki = _kiSmallError;
                _kd = _kdSmallError;
            }

            // 根据误差变化率调整参数
            if (_prevError != 0)
            {
                // This is the change between the two previous errors. With previous errors 5 then
                // 3 the change is -2, which exceeds 1 in magnitude, so the small-error kd of 0.1
                // becomes 0.15. The zero check skips this right after Reset and whenever the last
                // error was exactly zero.
                double errorDelta = _prevError - _prevPrevError;
                
                // 误差变化快时增大微分作用
                if (Math.Abs(errorDelta) > 1.0)
                {
                    _kd *= 1.5;
                }
                // 误差变化慢时增大积分作用
                else if (Math.Abs(errorDelta) < 0.1)
                {
                    // A change whose magnitude is between 0.1 and 1.0 inclusive leaves both gains
                    // as picked.
                    _ki *= 1.2;
                }
            }
        }

        /// <summary>
        /// 更新积分项并处理积分饱和
        /// </summary>
        /// <param name="error">当前误差</param>
        /// <param name="deltaTime">时间间隔</param>
        /// <param name="absError">绝对误差</param>
        private void UpdateIntegral(double error, double deltaTime, double absError)
        {
            // 大误差时停止积分，避免积分饱和
            if (absError > _errorThreshold * 1.5)
            {
                // Beyond 15 with defaults, the integral is held at its current value, not cleared.
                return;
            }
            // 中等误差时谨慎积分
            else if (absError > _errorThreshold)
            {
                // Example with defaults: error 12 over 0.1 s adds 0.05 × 12 × 0.1 × 0.3 = 0.018.
                double integralGain = 0.3; // 降低积分增益
                
                // 抗饱和处理
                if (_outputMax > 0 && _integral >= _outputMax && error > 0) return;
                if (_outputMax > 0 && _integral <= _outputMin && error < 0) return;
                
                _integral += _ki * error * deltaTime * integralGain;
            }
            // 小误差时正常积分
            else
            {
                // 抗饱和处理
                if (_outputMax > 0 && _integral >= _outputMax && error > 0) return;
                if (_outputMax > 0 && _integral <= _outputMin && error < 0) return;
                
                // Example with defaults: error 4 over 0.1 s adds 0.2 × 4 × 0.1 = 0.08, or 0.096 if
                // ki was raised by 1.2.
                _integral += _ki * error * deltaTime;
            }
        }

        /// <summary>
        /// 计算微分项
        /// </summary>
        /// <param name="error">当前误差</param>
        /// <param name="deltaTime">时间间隔</param>
        /// <returns>微分输出项</returns>
        private double CalculateDerivativeTerm(double error, double deltaTime)
        {
            // A zero or negative step means the clock did not advance, and returning early avoids
            // dividing by it.
            if (deltaTime <= 0 || _isFirstRun)
            {
                return 0;
            }

            // Example: with kd 0.1, the error going from 3 to 5 over 0.1 s gives 0.1 × 2 / 0.1 =
            // 2.0.
            return _kd * (error - _prevError) / deltaTime;
        }

        /// <summary>
        /// 设置误差阈值和PID参数
        /// </summary>
        /// <param name="threshold">误差阈值</param>
        /// <param name="largeKp">大误差比例系数</param>
        /// <param name="smallKp">小误差比例系数</param>
        /// <param name="largeKi">大误差积分系数</param>
        /// <param name="smallKi">小误差积分系数</param>
        /// <param name="largeKd">大误差微分系数</param>
        /// <param name="smallKd">小误差微分系数</param>
        public void SetErrorThresholds(double threshold, double largeKp, double smallKp, 
                                       double largeKi, double smallKi, double largeKd, double smallKd)
        {
            // These take effect at the next Compute, because the active gains are chosen there.
            _errorThreshold = threshold;
            _kpLargeError = largeKp;
            _kpSmallError = smallKp;
            _kiLargeError = largeKi;
            _kiSmallError = smallKi;
            _kdLargeError = largeKd;
            _kdSmallError = smallKd;
        }

        /// <summary>
        /// 设置输出限幅范围
        /// </summary>
        /// <param name="min">输出最小值</param>
        /// <param name="max">输出最大值</param>
        public void SetOutputLimits(double min, double max)
        {
            // Read by the next Compute for both output clamping and the integral windup stops.
            _outputMin = min;
            _outputMax = max;
        }

        /// <summary>
        /// 获取当前PID参数
        /// </summary>
        /// <returns>当前比例、积分和微分参数</returns>
        public (double Kp, double Ki, double Kd) GetCurrentParameters()
        {
            // Returns the gains from the latest Compute, including any 1.5 or 1.2 boost. They are
            // all 0 before the first Compute.
            return (_kp, _ki, _kd);
        }

        /// <summary>
        /// 重置PID控制器状态
        /// </summary>
        public void Reset()
        {
            _integral = 0;
            _prevError = 0;
            _prevPrevError = 0;
            // Makes the next Compute use the 0.01 s step and a zero derivative.
            _isFirstRun = true;

            // Also runs from the constructor, before any handler can be attached.
            OnReset?.Invoke();
        }
    }
}
