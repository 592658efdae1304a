/*
 * Estimates a per-hour rate from the timing of CheckAddSample calls in normal level mode and
 * reports it. The gap since the previous call becomes one sample, and every ten samples form a
 * batch that Survey reduces to one per-hour figure. AddPrediction averages the last ten figures
 * held in a ring buffer, blends the result with the previous estimate and uploads it each time the
 * ring wraps. Level and combat-power events scale the last estimate and make the next call flush
 * the batch instead of sampling. Init must run first, because it creates the buffers, subscribes
 * to the events and loads the stored value.
 */
using Assets.Scripts.Core.Manager;
using Assets.Scripts.Core.Player;
using Assets.Scripts.General;
using Assets.Scripts.UI.PopUp;
using LitJson;
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets.Scripts.Core.Statistic
{
    public class GameStatistics : SingletonObject<GameStatistics>
    {
        public ObscuredInt VelocityPerHour = 10;
        private ObscuredInt _lastVelocityPerHour = 0;

        private bool _isSampling;
        private float _lastSampleTime;
        /// <summary>
        /// Set by Init, PassLevel and ChangeCombatPower. It makes the next CheckAddSample flush the
        /// batch and drop that interval.
        /// </summary>
        private bool _isNewSample = true;
        /// <summary>
        /// Set whenever sampling restarts, so the first interval afterwards, which may span time
        /// outside normal level mode, is dropped.
        /// </summary>
        private bool _isFirstSample = true;

        private float[] _predictions;
        private int _sampleIndex;
        private List<float> _samples;
        private const int SampleSize = 10;

        /// <summary>
        /// Running totals over all samples since the last reset; Survey uses them as a long-term
        /// mean interval alongside each batch.
        /// </summary>
        private int _killEnemyCount;
        private float _tempTime;

        private const float PassLevelError = 0.05f;
        private const float CombatPowerError = 0.01f;
        private int _lastLevel;
        private long _lastCombatPower;
        private float _lastPowerChangeTime;

        public GameStatistics()
        {
        }

        public void Init()
        {
            MonoBehaviourSingleton<GameManager>.Instance.OnGameModeChanged += SwitchSample;
            MonoBehaviourSingleton<LevelManager>.Instance.OnPassLevel += PassLevel;
            MonoBehaviourSingleton<PlayerController>.Instance.OnCombatPowerChanged += ChangeCombatPower;

            _isSampling = true;
            _isNewSample = true;
            _isFirstSample = true;
            _sampleIndex = 0;
            _lastSampleTime = Time.unscaledTime;

            _samples = new List<float>(SampleSize);
            _predictions = new float[SampleSize];


            _lastLevel = (int)MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerLevelId;
            _lastPowerChangeTime = 0;

            VelocityPerHour = _lastVelocityPerHour = MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerVelocityPerHour;            
        }

        private void SwitchSample()
        {
            // Sampling is active only in LevelNormal mode.
            _isSampling =
                MonoBehaviourSingleton<GameManager>.Instance.IsInGameMode(GameMode.LevelNormal);
            if (_isSampling)
            {
                _isFirstSample = true;
            }
        }

        public  void CheckAddSample()
        {
            if (_isSampling)
            {
                // Uses unscaled time, so Time.timeScale changes do not alter the measured gaps.
                float now = Time.unscaledTime;
                if (_isNewSample)
                {
                    _isNewSample = false;
                    Survey();
                }
                else if (_isFirstSample)
                {
                    _isFirstSample = false;
                }
                else
                {
                    AddSample(now - _lastSampleTime);
                }
                _lastSampleTime = now;
            }
        }

        /// <summary>
        /// Each sample adds one to _killEnemyCount and its length to _tempTime, and Survey runs
        /// once ten samples are held.
        /// </summary>
        private void AddSample(float sampleTime)
        {
			_killEnemyCount++;
			_tempTime += sampleTime;
			_samples.Add(sampleTime);
			if (_samples.Count >= SampleSize)
			{
				Survey();
			}
		}

        /// <summary>
        /// 进行一次阶段性的调查并且重置计算器
        /// </summary>
        private void Survey()
        {
            // Batches of five or fewer samples are discarded without a prediction.
            if (_samples.Count > 5)
            {
                // 均值
                float average = 0;
                float max = 0;
                for (int i = 0; i < _samples.Count; ++i)
                {
                    average += _samples[i];
                    if (_samples[i] > max)
                    {
                        max = _samples[i];
                    }
                }
                float temp = average / _samples.Count;
                // One outlier is dropped. Ten samples summing 28 with a max of 10 give a mean of
                // 2.8; since 10 exceeds 5.6, the mean becomes 18 / 9 = 2.
                if (max > temp * 2)
                {
                    average -= max;
                    temp = average / (_samples.Count - 1);
                }
                // The batch mean is averaged with the long-term mean interval, then inverted. With
                // 2 and 2.5 the interval is 2.25 s, giving 3600 / 2.25 = 1600 per hour.
                temp = (temp + _tempTime / _killEnemyCount) / 2f;
                AddPrediction(3600f / temp);
            }
            _samples.Clear();
        }

        private void AddPrediction(float numForHour)
        {
            // Ring buffer of SampleSize slots; unfilled slots stay 0 and are left out of the mean.
            _predictions[_sampleIndex] = numForHour;
            _sampleIndex++;
            _sampleIndex = _sampleIndex % SampleSize;

            float temp = 0.0f;
            int s = 0;
            for (int i = 0; i < _predictions.Length; ++i)
            {
				if (_predictions[i] > 0.0f)
				{
					temp += _predictions[i];
					++s;
				}
			}
            VelocityPerHour = (ObscuredInt)(int)(temp / s);
			// 前兆：随着时间的变化，能力值在不断的变化，因此需要对上次的结果进行一次混合
			// 混合系数按照输出速度乘2
			if (_lastVelocityPerHour > 0)
			{
				// Weighted 1:2 toward the previous result: a new value of 1600 and a previous one
				// of 1000 give (1600 + 2000) / 3 = 1200.
				VelocityPerHour = (VelocityPerHour + _lastVelocityPerHour * 2) / 3;
			}
			// 避免异常：当出现异常的数值时，用本次滑动窗口内的均值来平滑速度
			if (_sampleIndex > SampleSize)
			{
            
				VelocityPerHour = (int)((VelocityPerHour + 3600 * _killEnemyCount / _tempTime) / 2);
			}

			_lastVelocityPerHour = VelocityPerHour;

			// 修正统计信息，防止溢出
			if (_killEnemyCount > 1000)
			{
				// The long-term totals restart after more than 1000 samples.
				_killEnemyCount = 0;
				_tempTime = 0;
			}
			if(_sampleIndex == 0)
			{
				// The index returns to 0 after every tenth prediction, so an upload happens once
				// per full ring.
				UploadVelocityPerHour();
			}
        }

		private void UploadVelocityPerHour()
		{
			// Sends the value to the server and stores it in the player data; the callback only
			// logs a non-zero code.
			ConnectServer.Instance.GetStageSpeed(_lastVelocityPerHour, StageSpeedBack);
			MonoBehaviourSingleton<DataManager>.Instance.PlayerData.SetPlayerVelocity(_lastVelocityPerHour);
		}

        private void StageSpeedBack(int code, JsonData jsonStr)
		{
			if (code != 0)
			{
				Debug.Log(code);
			}
		}

		private void PassLevel()
		{
            _isNewSample = true;
            // The number of levels gained since the last PassLevel or Init.
            float passLevelNum = (int)MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerLevelId - _lastLevel;
            _lastLevel = (int)MonoBehaviourSingleton<DataManager>.Instance.PlayerData.PlayerLevelId;
            if(passLevelNum > 0)
            {
                if(passLevelNum < 100)
                {
                    // Under 100 levels, the cut is sqrt(n / 2) × 5%: 8 levels give 10%, so 1000
                    // becomes 900.
                    _lastVelocityPerHour = (int)(_lastVelocityPerHour * (1 - Mathf.Sqrt(passLevelNum/2) * PassLevelError));
                }
                else
                {
                    // From 100 levels up, the cut is log10(n) × 5%: 1000 levels give 15%.
                    _lastVelocityPerHour = (int)(_lastVelocityPerHour * (1 - Mathf.Log(passLevelNum, 10) * PassLevelError));
                }
            }
            // The current value is reset to the last estimate even when no level was gained.
            VelocityPerHour = _lastVelocityPerHour;
		}

        private void ChangeCombatPower()
        {
            // Runs at most once per 180 seconds of scaled game time, and not within the first 180
            // seconds, because _lastPowerChangeTime starts at 0.
            if(Time.time > _lastPowerChangeTime + 180)
            {
                _lastPowerChangeTime = Time.time;
                _isNewSample = true;
                long nowCombatPower = (long)MonoBehaviourSingleton<PlayerController>.Instance.CombatPower;
                // The relative change times 1%: going from 10000 to 15000 gives 0.005, so the
                // estimate rises 0.5%. The first call only records the power, since the rate is 0.
                // Gains are capped at 10%, and drops are not limited.
                float rate = _lastCombatPower > 0 ? CombatPowerError * (nowCombatPower - _lastCombatPower) / _lastCombatPower : 0f;
                _lastCombatPower = nowCombatPower;

                if (rate > 0.1f)
                {
                    rate = 0.1f;
                }
                _lastVelocityPerHour = (int)(_lastVelocityPerHour * (1 + rate));
                VelocityPerHour = _lastVelocityPerHour;
            }
        }
    }
}
