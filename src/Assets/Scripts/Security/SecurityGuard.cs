/*
 * Watches for sped-up game time and renews anti-cheat keys. On Awake it keeps one persistent
 * instance, sets random crypto keys for the obscured number types and starts the speed-hack
 * detector with SpeedOver as its callback. StartProtect runs CheckRunTimeSpeed, which every 3 s
 * compares a stopwatch with the scaled wait, checks the time scale and sometimes asks the server
 * for its time, which GetServerTime then checks. Both checks add to _illegalTimes, and at 40
 * SpeedOver reports the player.
 */
using System;
using System.Diagnostics;
using System.Collections;
using UnityEngine;
using CodeStage.AntiCheat.Detectors;
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;
using Assets.Scripts.General;
using Debug = UnityEngine.Debug;

namespace Assets.Scripts.Security
{
    public class SecurityGuard : MonoBehaviourSingleton<SecurityGuard>
    {
        private const int IllegalInputCode = 801;

        //原有破解统计
        private static int ErrorCount = 0;

        private int _illegalTimes = 0;//异常时间统计
        private long _lastServerTime = 0;//上一次获取服务器时间
        private float _lastClientTime = 0;//上一次检查的客户端时间

        /// <summary>
        /// Each mismatch found in GetServerTime raises this rate by 16.
        /// </summary>
        private int _fakeRate = 16;//发送假请求频率起始点16/128

        private float _requestTime;
        //离开游戏时间

        private long _leaveTime;

        protected override void Awake()
        {
            // A second instance destroys its own object, and the first survives scene loads.
            if (!Instance.Equals(this))
            {
                Destroy(gameObject);
            }
            else
            {
                DontDestroyOnLoad(gameObject);
            }
            _fakeRate = 16;
            ResetObscureKey();
            SpeedHackDetector.StartDetection(SpeedOver);
        }

        private void ResetObscureKey() 
        {
            // Random.Range with int bounds excludes the maximum, so each key lies between 1 and
            // int.MaxValue - 1 and is never zero.
            ObscuredInt.SetNewCryptoKey (UnityEngine.Random.Range (1, int.MaxValue));
            ObscuredLong.SetNewCryptoKey ((long)UnityEngine.Random.Range (1, int.MaxValue));
            ObscuredFloat.SetNewCryptoKey (UnityEngine.Random.Range (1, int.MaxValue));
            ObscuredDouble.SetNewCryptoKey ((long)UnityEngine.Random.Range (1, int.MaxValue));
            ObscuredULong.SetNewCryptoKey ((ulong)UnityEngine.Random.Range (1, int.MaxValue));
        }

        public void StartProtect()
        {
            StopAllCoroutines();
            StartCoroutine(CheckRunTimeSpeed());
        }

        /// <summary>
        /// 监测暂停时间，用户离开游戏统计
        /// </summary>
        /// <param name="pause"></param>
        void OnApplicationPause(bool pause)
        {
            // Resuming clears the count and stamps the time, so the next focus gain measures from
            // this moment.
            if (!pause)
            {
                _illegalTimes = 0;
                _leaveTime = DateTime.Now.Ticks;
            }
        }

        /// <summary>
        /// 监测焦点变化用户离开游戏统计
        /// </summary>
        /// <param name="isFocus"></param>
        void OnApplicationFocus(bool isFocus)
        {
            if (isFocus)
            {
                _illegalTimes = 0;
                if (_leaveTime > 0)
                {
                    // Ticks are 100 ns each, so dividing by 10,000,000 gives whole seconds; for
                    // example, 3725 s logs as 01:02:05, and only absences over 300 s are logged.
                    _leaveTime = (DateTime.Now.Ticks - _leaveTime) / 10000000L;
                    if (_leaveTime > 300)
                    {
                        Debug.LogWarning("Leave Time(s):" + String.Format("{0:D2}:{1:D2}:{2:D2}", _leaveTime / 3600, (_leaveTime % 3600) / 60, (_leaveTime % 60)));
                    }
                }
            }
            // Every focus change restamps the time, so the next regain measures from the latest
            // change.
            _leaveTime = DateTime.Now.Ticks;
        }

        /// <summary>
        /// 开始计算加速
        /// </summary>
        /// <returns></returns>
        private IEnumerator CheckRunTimeSpeed()
        {
            yield return null;
            CheckServerTime();
            var waite3Seconds = new WaitForSeconds(3);
            _illegalTimes = 0;
            var stopwatch = new Stopwatch();
            while (_illegalTimes < 40)
            {
                stopwatch.Start();
                yield return waite3Seconds;
                // WaitForSeconds follows scaled time, so a raised time scale shortens the real
                // interval the stopwatch measures. Fewer than 28,000,000 raw stopwatch ticks
                // counts one illegal tick.
                if (stopwatch.ElapsedTicks < 28000000L)
                {
                    _illegalTimes++;
                }
                stopwatch.Reset();
                // Any time scale above 1 shows the illegal-input tip at once without touching the
                // count.
                if (Time.timeScale > 1)
                {
                    Debug.LogError("give me five!");
                    ErrorCode.ErrorTip(IllegalInputCode);
                }
                // The chance of an extra server check per tick is _fakeRate out of 128, which
                // starts at 16 in 128.
                if (UnityEngine.Random.Range(0, 128) < _fakeRate)
                {
                    CheckServerTime();
                }
            }
            // Reaching 40 illegal counts ends the loop.
            SpeedOver();
        }

        private void CheckServerTime()
        {
            // The request start on the real clock, which GetServerTime compares with the time of
            // the previous reply.
            _requestTime = Time.realtimeSinceStartup;
            ConnectServer.Instance.GetServerTime(GetServerTime);
        }

        private void GetServerTime(int code, JsonData jsonData)
        {
            if (code == 0)
            {
                var serverTime = long.Parse(jsonData[0].ToString());
                // The first reply only sets the baseline. With server values 100 then 110 and a
                // client gap of 15 from the last reply to this request, 110 - 100 + 1 = 11 < 15,
                // which adds 2 illegal counts and raises the check rate.
                if (_lastServerTime > 0 && serverTime - _lastServerTime + 1 < _requestTime - _lastClientTime)
                {
                    _illegalTimes += 2;
                    _fakeRate += 16;
                }
                _lastServerTime = serverTime;
                _lastClientTime = Time.realtimeSinceStartup;
            }
        }

        #region Speed Hack Event

        /// <summary>
        /// 加速破解处理
        /// </summary>
        private void SpeedOver()
        {
            // In the first 20 s of scaled game time, a trigger restarts the check instead of
            // reporting the player.
            if (Time.time < 20)
            {
                StartCoroutine(CheckRunTimeSpeed());
                return;
            }
            Debug.LogError("Illegal player!!!");
            ErrorCode.ErrorTip(IllegalInputCode);
            StopAllCoroutines();
            // ErrorCount is static and compared before it is incremented, so the seventh report
            // quits the application.
            if (ErrorCount++ > 5)
            {
                Application.Quit();
            }
        }

        /// <summary>
        /// Only logs; unlike the injection and obscured-type handlers, it shows no tip.
        /// </summary>
        public void OnSpeedHackDetected()
        {
            Debug.LogError("Speed hack Detected!");
        }

        public void OnInjectionDetected()
        {
            Debug.LogError("Injection Detected!");
            ErrorCode.ErrorTip(IllegalInputCode);
        }

        public void OnObscuredTypeCheatingDetected()
        {
            Debug.LogError("Obscured Vars Cheating Detected!");
            ErrorCode.ErrorTip(IllegalInputCode);
        }

        /// <summary>
        /// Only logs the detection and shows no tip.
        /// </summary>
        public void OnWallHackDetected()
        {
            Debug.LogError("Wall hack Detected!");
        }
        #endregion
    }
}
