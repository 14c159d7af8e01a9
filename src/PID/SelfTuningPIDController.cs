/*
 * Wraps a PIDController and lets the caller replace its gains by running one of four tuners
 * against a model function. The tuners are built once in the constructor, except that the
 * optimisation tuner is rebuilt when a matching configuration object is supplied.
 * PerformAutoTuning runs under a lock, takes the tuner's proportional gain, integral time and
 * derivative time, converts them to the gains PIDController expects and records the mode. Compute
 * passes straight through to the wrapped controller. Any exception during tuning is swallowed,
 * leaving both the gains and the recorded mode as they were.
 */
using System;

namespace IxroNix.Communication.PID
{
    /// <summary>
    /// 自己調整PIDコントローラー
    /// </summary>
    public class SelfTuningPIDController
    {
        /// <summary>
        /// チューニングモード
        /// </summary>
        public enum TuningMode
        {
            Manual,       // 手動パラメータ設定
            ZieglerNichols, // ジグラー・ニコルス法
            RelayFeedback,  // リレーフィードバック法
            PatternRecognition, // パターン認識法
            GeneticAlgorithm     // 遺伝的アルゴリズム最適化
        }

        private TuningMode _currentMode;
        /// <summary>
        /// Holds the gains in use; tuning results reach it only through SetParameters.
        /// </summary>
        private PIDController _pidController;
        /// <summary>
        /// Serialises PerformAutoTuning calls; Compute and Reset do not take it.
        /// </summary>
        private readonly object _lockObject = new object();

        // チューニングツール
        private ZieglerNicholsTuner _znTuner;
        private RelayFeedbackTuner _rfTuner;
        private PatternRecognitionTuner _prTuner;
        private OptimizationBasedTuner _obTuner;

        // 既定のシステムモデル（常に0.0を返す）
        private Func<double, double> _defaultSystemModel = x => 0.0;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="kp">初期比例ゲイン</param>
        /// <param name="ki">初期積分ゲイン</param>
        /// <param name="kd">初期微分ゲイン</param>
        public SelfTuningPIDController(double kp, double ki, double kd)
        {
            _pidController = new PIDController(kp, ki, kd);
            InitializeTuners();
        }

        /// <summary>
        /// チューニングツールを初期化します
        /// </summary>
        private void InitializeTuners()
        {
            // Built for the step-response method and never replaced, so ZieglerNichols mode uses
            // the step-response path.
            _znTuner = new ZieglerNicholsTuner(ZieglerNicholsTuner.Method.StepResponse);
            _rfTuner = new RelayFeedbackTuner(null);
            _prTuner = new PatternRecognitionTuner();
            _obTuner = new OptimizationBasedTuner(null);
        }

        /// <summary>
        /// 自動チューニングを実行します
        /// </summary>
        /// <param name="mode">チューニングモード</param>
        /// <param name="systemModel">システムモデル（シミュレーション用）</param>
        /// <param name="setpoint">目標設定値</param>
        /// <param name="tuningConfig">チューニング設定</param>
        public void PerformAutoTuning(
            TuningMode mode,
            Func<double, double> systemModel = null,
            double setpoint = 1.0,
            object tuningConfig = null)
        {
            lock (_lockObject)
            {
                try
                {
                    // With no system model, or in Manual mode, nothing is tuned and the
                    // controller keeps the gains it has.
                    var (Kp, Ki, Kd) = (1.0, 1.0, 0.1);

                    // Each tuner returns gain Kp, integral time Ti and derivative time Td, which
                    // are applied below as Ki = Kp/Ti and Kd = Kp*Td; Kp 2, Ti 4 and Td 1 give Ki
                    // 0.5 and Kd 2.
                    switch (mode)
                    {
                        case TuningMode.ZieglerNichols:
                            // Fixed arguments: base input 0, step height 1 and a 10 s simulated
                            // run; the setpoint is not passed here.
                            if (systemModel != null)
                            {
                                (Kp, Ki, Kd) = _znTuner.AutoTune(systemModel, 0.0, 1.0, 10.0);
                            }
                            break;

                        case TuningMode.RelayFeedback:
                            if (systemModel != null)
                            {
                                (Kp, Ki, Kd) = _rfTuner.AutoTune(systemModel, setpoint, 0.0);
                            }
                            break;

                        // This tuner also gets fixed arguments, 1.0 and 20.0, and no setpoint.
                        case TuningMode.PatternRecognition:
                            if (systemModel != null)
                            {
                                (Kp, Ki, Kd) = _prTuner.AutoTune(systemModel, 1.0, 20.0);
                            }
                            break;

                        case TuningMode.GeneticAlgorithm:
                            if (systemModel != null)
                            {
                                // A config of another type, or none, keeps the current tuner: the
                                // one built in InitializeTuners unless an earlier call replaced
                                // it.
                                var optimizationConfig = tuningConfig as OptimizationBasedTuner.OptimizationConfig;
                                if (optimizationConfig != null)
                                {
                                    _obTuner = new OptimizationBasedTuner(optimizationConfig);
                                }
                                (Kp, Ki, Kd) = _obTuner.GeneticAlgorithmTune(systemModel, setpoint, 10.0);
                            }
                            break;
                    }

                    // パラメータ適用
                    if (mode != TuningMode.Manual && systemModel != null)
                        _pidController.SetParameters(Kp, Kp / Ki, Kp * Kd);
                    // Reached only when no exception occurred; Manual mode is recorded even though
                    // it changes no gains.
                    _currentMode = mode;
                }
                catch (Exception)
                {
                    // エラー発生時のディフォルトパラメータ維持
                }
            }
        }

        /// <summary>
        /// 自己調整PIDコントローラーで制御演算を実行
        /// </summary>
        /// <param name="setpoint">目標設定値</param>
        /// <param name="processVariable">プロセス変数</param>
        /// <returns>制御出力値</returns>
        public double Compute(double setpoint, double processVariable)
        {
            // Uses the default filter factor 1.0, so the output is not smoothed.
            return _pidController.Compute(setpoint, processVariable);
        }

        /// <summary>
        /// 現在のチューニングモードを取得
        /// </summary>
        public TuningMode GetCurrentTuningMode()
        {
            return _currentMode;
        }

        /// <summary>
        /// パラメータリセット
        /// </summary>
        public void Reset()
        {
            _pidController.Reset();
            // Gains from an earlier tuning remain; only the controller state and the recorded mode
            // go back.
            _currentMode = TuningMode.Manual;
        }
    }
}
