/*
 * Shared game helpers: config-id lookups, a PlayerPrefs wrapper, a CSV localization table, a
 * component that ripples a mesh's vertices, a lazily created scene singleton base and a bounded
 * reuse pool. The PlayerPrefs wrapper stores bools, doubles, longs and DateTimes in forms
 * PlayerPrefs supports. Localization rows are read on the first Get while SetLanguage is false and
 * are then served from an in-memory dictionary keyed by integer id. The mesh waver caches the
 * original vertices in Start and rebuilds every vertex from them in each Update, so offsets never
 * accumulate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
namespace Assets.Scripts.General
{
    /// <summary>
    /// Each lookup fetches the config entry for id and returns one field of it: Text for the two
    /// info tables, Value for the game config table.
    /// </summary>
    public static class GameConstInFo
    {
        public static string GetInFo(int id)
        {
            var config = InfoConfig.Get(id);
            return config.Text;
        }
        public static int GetGameConfig(int id)
        {
            var config = GameConfigConfig.Get(id);
            return config.Value;
        }
        /// <summary>
        /// 对应的没有绑定的gui id
        /// </summary>
        public static string GetPrefabInFo(int id)
        {
            var config = InfoPrefabConfig.Get(id);
            return config.Text;
        }
    }
}
namespace Assets.Scripts.General
{
	/// <summary>
	/// PlayerPrefs only holds int, float and string, so bools are stored as 1/0 ints and doubles,
	/// longs and DateTimes as culture-invariant strings. Every getter checks HasKey first, so the
	/// default is returned only when the key is absent.
	/// </summary>
	public static class LocalDataBase
	{
        private const int TrueValue = 1;

        private const int FalseValue = 0;

		public static void Clear()
		{
			// Deletes every PlayerPrefs key of the application, not only keys written through this
			// class.
			PlayerPrefs.DeleteAll();
		}

		public static void SetBool(string key, bool valuebool)
		{
            PlayerPrefs.SetInt(key, valuebool ? TrueValue : FalseValue);
		}

		public static bool GetBool(string key, bool defaultValue)
		{
            if (HasKey(key))
            {
                // Any stored int other than 1 reads as false, so a key written with SetInt(key, 5)
                // gives false here.
                return PlayerPrefs.GetInt(key) == TrueValue;
            }
            return defaultValue;
		}

		public static double GetDouble(string key, double defaultValue)
		{
			if (HasKey(key))
			{
				// The key is read as a string to match SetDouble, which stores "R" text; the
				// invariant culture keeps the decimal point, so a value saved under one locale
				// parses under another.
				string text = PlayerPrefs.GetString(key);
				double result;
				// Unparsable or out-of-range stored text yields defaultValue instead of throwing.
				try
				{
					result = double.Parse(text, NumberStyles.Float, NumberFormatInfo.InvariantInfo);
				}
				catch (FormatException)
				{
					result = defaultValue;
				}
				catch (OverflowException)
				{
					result = defaultValue;
				}
				return result;
			}
			return defaultValue;
		}

		public static float GetFloat(string key, float defaultValue)
		{
			if (HasKey(key))
			{
				return PlayerPrefs.GetFloat(key);
			}
			return defaultValue;
		}

		public static int GetInt(string key, int defaultValue)
		{
			if (HasKey(key))
			{
				return PlayerPrefs.GetInt(key);
			}
			return defaultValue;
		}

		public static long GetLong(string key, long defaultValue)
		{
			if (HasKey(key))
			{
				string text = PlayerPrefs.GetString(key);
				long result;
				// Malformed or out-of-range text falls back to defaultValue, as in GetDouble.
				try
				{
					result = long.Parse(text, NumberStyles.Integer, NumberFormatInfo.InvariantInfo);
				}
				catch (FormatException)
				{
					result = defaultValue;
				}
				catch (OverflowException)
				{
					result = defaultValue;
				}
				return result;
			}
			return defaultValue;
		}

		public static DateTime GetDateTime(string key, DateTime defaultValue)
		{
			// The default goes through ToBinary so that GetLong can hand it back unchanged when
			// the key is missing; FromBinary then rebuilds the DateTime.
			return DateTime.FromBinary(GetLong(key, defaultValue.ToBinary()));
		}

		public static string GetString(string key, string defaultValue)
		{
			if (HasKey(key))
			{
				return PlayerPrefs.GetString(key);
			}
			return defaultValue;
		}

		public static void Remove(string key)
		{
			PlayerPrefs.DeleteKey(key);
		}

		public static bool HasKey(string key)
		{
			return PlayerPrefs.HasKey(key);
		}

		public static void Save()
		{
			PlayerPrefs.Save();
		}

		public static void SetDateTime(string key, DateTime value)
		{
			// Local times are converted to UTC before storing, so a value saved from a Local
			// DateTime reads back with Kind Utc.
			if (value.Kind == DateTimeKind.Local)
			{
				value = value.ToUniversalTime();
			}
			SetLong(key, value.ToBinary());
		}

		public static void SetDouble(string key, double value)
		{
			PlayerPrefs.SetString(key, ToUniString(value));
		}

		public static void SetFloat(string key, float value)
		{
			PlayerPrefs.SetFloat(key, value);
		}

		public static void SetInt(string key, int value)
		{
			PlayerPrefs.SetInt(key, value);
		}

		public static void SetLong(string key, long value)
		{
			PlayerPrefs.SetString(key, ToUniString(value));
		}

		public static void SetString(string key, string value)
		{
			PlayerPrefs.SetString(key, value);
		}

		public static string ToUniString(double value)
		{
			// "R" yields text that parses back to exactly the same double, so no digits are lost.
			return value.ToString("R", NumberFormatInfo.InvariantInfo);
		}

		public static string ToUniString(long value)
		{
			// "D" writes plain digits with an optional minus sign and no group separators, which
			// long.Parse with NumberStyles.Integer accepts.
			return value.ToString("D", NumberFormatInfo.InvariantInfo);
		}

		public static bool IsFirstOpen()
		{
			// A missing key counts as first open. The call returns true and writes false, so later
			// calls return false until the key is removed or Clear runs. The write is only in
			// PlayerPrefs memory until Save or application quit.
			bool bool2 = LocalDataBase.GetBool(LocalDataBase.LocalDataKey.FirstOpen, true);
			if (bool2)
			{
				LocalDataBase.SetBool(LocalDataBase.LocalDataKey.FirstOpen, false);
			}
			return bool2;
		}

		public class LocalDataKey
		{
			/// <summary>
			/// Storage key for the first-open flag. It is a mutable static field, so reassigning it
			/// makes IsFirstOpen look at a different key.
			/// </summary>
			public static string FirstOpen = "f_o";
		}
	}
}
namespace Assets.Scripts.General
{
    /// <summary>
    /// 对提示信息进行加载
    /// </summary>
    public class LocalTextAssetTip : SingletonObject<LocalTextAssetTip>
    {
        /// <summary>
        /// Serves as the loaded flag. Get loads the CSV only while this is false, and
        /// LoadDictionary sets it true even when no asset was found, so a failed load is not
        /// retried unless the field is reset.
        /// </summary>
        public bool SetLanguage = false;
        string _language;

        /// <summary>
        /// When unset, the getter takes PayControl.Instance.Language. Assigning a different value
        /// resets mLanguageIndex, so the next Get searches the header again.
        /// </summary>
        public string Language
        {
            get
            {
                if (string.IsNullOrEmpty(_language))
                {
                    _language = PayControl.Instance.Language;
                }
                return _language;
            }
            set
            {
                if (_language != value)
                {
                    _language = value;
                    mLanguageIndex = -1;
                }
            }
        }

        /// <summary>
        /// Column into mLanguages and into each row's value array; -1 means not yet resolved.
        /// </summary>
        int mLanguageIndex = -1;
        /// <summary>
        /// Language names from the CSV header, without the leading key column.
        /// </summary>
        string[] mLanguages;


        /// <summary>
        /// 用于数据的存储：键对应各语言的文本
        /// </summary>
        Dictionary<int, string[]> mDictionary = new Dictionary<int, string[]>();

        /// <summary>
        /// Resolution order: the cell in the current language's column, else column 0 if that cell
        /// is empty or the row is too short, else the key as text when no row exists. The method
        /// returns null when no header was loaded.
        /// </summary>
        public string Get(int key)
        {
            if (!SetLanguage)
            {
                LoadDictionary(PayControl.Instance.Language);
            }

            if (mLanguages == null) return null;

            // 尝试找到对应语言的语言的索引
            string lang = Language;
            if (mLanguageIndex == -1)
            {
                for (int i = 0; i < mLanguages.Length; ++i)
                {
                    if (mLanguages[i] == lang)
                    {
                        mLanguageIndex = i;
                        break;
                    }
                }
            }
            // 如果该语言没有找到则赋值为第一个语言
            if (mLanguageIndex == -1)
            {
                // An unknown language switches both the index and _language to the first header
                // column, so later calls skip the search.
                mLanguageIndex = 0;
                _language = mLanguages[0];
            }

            string[] vals;
            if (mLanguageIndex != -1 && mDictionary.TryGetValue(key, out vals))
            {
                if (mLanguageIndex < vals.Length)
                {
                    // Example: with header KEY,en,fr, row 7,Yes and fr selected, the fr slot is
                    // null, so Get(7) returns "Yes".
                    string val = vals[mLanguageIndex];
                    if (string.IsNullOrEmpty(val))
                    {
                        val = vals[0];
                    }
                    return val;
                }
                else
                {
                    return vals[0];
                }

            }
            // Missing keys come back as their number; Get(42) with no row 42 returns "42".
            return key.ToString();
        }

        bool LoadDictionary(string value)
        {
            byte[] bytes = null;
            // The resource is read only on the first call. The table is marked loaded before
            // parsing, and on any later call bytes stay null and LoadCSV returns false without
            // touching the dictionary.
            if (!SetLanguage)
            {
                bytes = LoadData();
                SetLanguage = true;

            }
            if (LoadCSV(bytes))
            {
                return true;
            }
            return false;
        }

        public byte[] LoadData()
        {
            byte[] data = null;
            // Resources.Load returns null when no TextAsset exists at that path, and the method
            // then returns null.
            TextAsset text = Resources.Load<TextAsset>("Text/Localization");
            if (text != null)
            {
                data = text.bytes;
            }
            return data;
        }

        /// <summary>
        /// The first row is the header. Its column 0 is the key column and is dropped; the
        /// remaining cells are language names. With no languages known yet, the dictionary is
        /// cleared and rows are stored by position. Otherwise the header becomes newLanguages, and
        /// each row is merged into existing entries by language name.
        /// </summary>
        bool LoadCSV(byte[] bytes)
        {
            if (bytes == null) return false;
            ByteReader reader = new ByteReader(bytes);
            BetterList<string> header = reader.ReadCSV();

            // The header needs the key column plus at least one language; otherwise nothing loads
            // and mLanguages keeps its previous value.
            if (header.size < 2) return false;
            header.RemoveAt(0);
            string[] newLanguages = null;
            // With no language chosen yet, the first branch is forced so that _language is taken
            // from PayControl.
            if (string.IsNullOrEmpty(_language))
            {
                SetLanguage = false;
            }
            if (!SetLanguage || mLanguages == null || mLanguages.Length == 0)
            {
                mDictionary.Clear();

                mLanguages = new string[header.size];

                if (!SetLanguage)
                {
                    _language = PayControl.Instance.Language;
                    SetLanguage = true;
                }
                for (int i = 0, imax = header.size; i < imax; ++i)
                {
                    mLanguages[i] = header[i];
                    if (mLanguages[i] == _language)
                    {
                        // Records the column of the current language when the header contains it,
                        // so Get does not have to search.
                        mLanguageIndex = i;
                    }
                }
            }

            else
            {
                newLanguages = new string[header.size];

                for (int i = 0, imax = header.size; i < imax; ++i)
                {
                    newLanguages[i] = header[i];
                }
            }

            // Maps each known language to its column; in a merge load, ExtractStrings looks up
            // every new header name here.
            Dictionary<string, int> languageIndices = new Dictionary<string, int>();
            for (int i = 0; i < mLanguages.Length; ++i)
                languageIndices.Add(mLanguages[i], i);

            for (; ; )
            {
                BetterList<string> items = reader.ReadCSV();
                // A null or empty row ends the file, and rows with an empty key cell are skipped.
                if (items == null || items.size == 0) break;

                if (string.IsNullOrEmpty(items[0]))
                    continue;
                AddCSV(items, newLanguages, languageIndices);
            }
            return true;
        }
        bool HasLanguage(string languageName)
        {
            for (int i = 0, imax = mLanguages.Length; i < imax; ++i)
                if (mLanguages[i] == languageName) return true;
            return false;
        }

        void AddCSV(BetterList<string> newValues, string[] newLanguages, Dictionary<string, int> languageIndices)
        {
            // Rows with no translation cell or an empty key are ignored, and the key must be an
            // integer. A repeated key replaces the earlier row, and the warning is logged only in
            // a positional load, where newLanguages is null.
            if (newValues.size < 2) return;
            string newKey = newValues[0];
            if (string.IsNullOrEmpty(newKey)) return;
            string[] vals = ExtractStrings(newValues, newLanguages, languageIndices);

            if (mDictionary.ContainsKey(int.Parse(newKey)))
            {
                mDictionary[int.Parse(newKey)] = vals;
                if (newLanguages == null)
                {
                    Debug.LogWarning("Localization key '" + newKey + "' is already present");
                }
            }
            else
            {
                try
                {
                    mDictionary.Add(int.Parse(newKey), vals);
                }
                catch (Exception ex)
                {
                    Debug.LogError(ex.Message);
                }
                
            }
        }

        string[] ExtractStrings(BetterList<string> added, string[] newLanguages, Dictionary<string, int> languageIndices)
        {
            // In a positional load, cells 1..n fill columns 0..n-1. Extra cells are dropped and
            // missing ones stay null; with 3 languages, row 5,A,B gives {A,B,null}.
            if (newLanguages == null)
            {
                string[] vals0 = new string[mLanguages.Length];
                for (int i = 1, imax = Mathf.Min(added.size, vals0.Length + 1); i < imax; ++i)
                {
                    vals0[i - 1] = added[i];
                }
                return vals0;
            }

            string[] vals;

            string key = added[0];
            // In a merge load, the existing array for the key, or a new one, is updated in place
            // only in the columns named by newLanguages, so other languages keep their earlier
            // text.
            if (!mDictionary.TryGetValue(int.Parse(key), out vals))
            {
                // There is no match in the dictionary for this key
                vals = new string[mLanguages.Length];
            }

            for (int i = 0, imax = newLanguages.Length; i < imax; ++i)
            {
                string newLanguage = newLanguages[i];

                // Get the index of this language
                int index = languageIndices[newLanguage];

                // Copy the translated value over
                vals[index] = added[i + 1];
            }
            return vals;
        }


    }
}

/// <summary>
/// Mesh wave
/// </summary>
public class MeshWaver : MonoBehaviour
{
    /// <summary>
    /// 原始表面
    /// </summary>
    private Vector3[] baseHeight;

    /// <summary>
    /// 波纹幅度
    /// </summary>
    public float scale = 2.0f;

    /// <summary>
    /// 波纹滚动周期
    /// </summary>
    public float speed = 2.0f;

    /// <summary>
    /// 缩放范围
    /// </summary>
    public float WaveAddScale = 0.2f;

    /// <summary>
    /// 停止波纹周期的范围
    /// </summary>
    public float StopOffset;

    /// <summary>
    /// 停止原点
    /// </summary>
    public FixedPointType Point = FixedPointType.无;

    /// <summary>
    /// 波动方向
    /// </summary>
    public RollAxis RollDirect = RollAxis.Z;

    /// <summary>
    /// 最大距离
    /// </summary>
    private float MaxDistance;

    /// <summary>
    /// 波纹范围
    /// </summary>
    private float[] DistanceScale;

    /// <summary>
    /// Anchor set by GetPointDistance, from which Update measures distances. It stays at the local
    /// origin when no anchor is chosen.
    /// </summary>
    private Vector3 FixP;

    /// <summary>
    /// 锚点
    /// </summary>
    public enum FixedPointType
    {
        /// <summary>
        /// These values are the dictionary keys in GetPointDistance; 无 makes it return false, so no
        /// distance scaling is applied.
        /// </summary>
        无=-1,
        左上=0,
        左下=1,
        右上=2,
        右下=3,
    }

    public enum RollAxis
    {
        X = 0,
        Y = 1,
        Z = 2,
    }

    Mesh mesh;
    Vector3[] vertices;


    // Use this for initialization
    void Start()
    {
        // MeshFilter.mesh gives this object its own mesh instance, so changing vertices leaves the
        // shared asset untouched.
        mesh = this.gameObject.GetComponent<MeshFilter>().mesh;
        if (this.baseHeight == null)
        {
            // The original vertices are captured once and never modified. Update derives every
            // frame from them.
            this.baseHeight = mesh.vertices;
            if (this.baseHeight.Length > 0)
            {
                if (GetPointDistance(ref this.FixP))
                {
                    //计算系数
                    this.DistanceScale = new float[this.baseHeight.Length];
                    for (int i = 0; i < this.baseHeight.Length; i++)
                    {
                        // This factor runs from 0 at the anchor to 1 at the opposite corner. For a
                        // plane spanning -5..5 on x and z with anchor 左下, FixP is (-5,0,-5) and
                        // MaxDistance is about 14.14. The centre vertex then gets about 0.5, and
                        // the corner (5,0,5) gets 1.
                        this.DistanceScale[i] = Vector3.Distance(FixP, this.baseHeight[i]) / MaxDistance;
                    }
                }
            }
        }
        this.vertices = new Vector3[this.baseHeight.Length];
    }

    void Update()
    {
        // Only the coordinate on RollDirect moves; the other two always keep their base values.
        for (int i = 0; i < this.vertices.Length; i++)
        {
            Vector3 v = this.baseHeight[i];
            float val = v.x;
            switch (RollDirect)
            {
                case RollAxis.X:
                    val = v.x; break;
                case RollAxis.Y:
                    val = v.y; break;
                case RollAxis.Z:
                    val = v.z; break;

            }

            var dis = Vector3.Distance(FixP, v);
            // Vertices within StopOffset of FixP stay at rest; with StopOffset 0, only a vertex
            // exactly on the anchor is held.
            if (dis > StopOffset)
            {
                float add = this.WaveAddScale;
                float addscale = this.scale;
                if (DistanceScale != null && DistanceScale.Length > i)
                {
                    add = add * DistanceScale[i];
                    addscale = addscale * DistanceScale[i];
                }
                // The offset is the sum of two waves. The first is phased by the distance from
                // FixP, forming rings around the anchor, with amplitude scale/2. The second is
                // phased by the vertex's coordinate sum, with amplitude WaveAddScale/2. Both
                // amplitudes are multiplied by DistanceScale when it exists, so scale 2 with
                // factor 0.5 gives the first wave a peak of 0.5.
                val = val + Mathf.Sin(Time.time * this.speed + dis) * (addscale * 0.5f) +
                   Mathf.Sin(Time.time * this.speed + this.baseHeight[i].x + this.baseHeight[i].z + this.baseHeight[i].y) * (add * 0.5f);
                switch (RollDirect)
                {
                    case RollAxis.X:
                        v.x = val; break;
                    case RollAxis.Y:
                        v.y = val; break;
                    case RollAxis.Z:
                        v.z = val; break;

                }
            }
            this.vertices[i] = v;
        }
        // mesh.vertices returns a copy, so only assigning the whole array back updates the mesh.
        this.mesh.vertices = this.vertices;
    }

    /// <summary>
    /// 获取以某个锚点和标点的估计
    /// </summary>
    private bool GetPointDistance(ref Vector3 fixP)
    {
        // Scans all vertices for per-axis maxima (x,y,z) and minima (Nx,Ny,Nz). Both start at 0,
        // so the range always includes the local origin. The x axis is tested for flatness first,
        // then y, and otherwise z is treated as flat. The four corners are built from the other
        // two axes, and the method returns false when every maximum is about 0.
        float x = 0;
        float y = 0;
        float z = 0;

        float Nx = 0;
        float Ny = 0;
        float Nz = 0;

        for (int i = 0; i < this.baseHeight.Length; i++)
        {
            x = Mathf.Max(x, baseHeight[i].x);
            y = Mathf.Max(y, baseHeight[i].y);
            z = Mathf.Max(z, baseHeight[i].z);

            Nx = Mathf.Min(Nx, baseHeight[i].x);
            Ny = Mathf.Min(Ny, baseHeight[i].y);
            Nz = Mathf.Min(Nz, baseHeight[i].z);
        }
        bool setX = Mathf.Approximately(x, 0);
        bool setY = Mathf.Approximately(y, 0);
        bool setZ = Mathf.Approximately(z, 0);
        if (setX && setY && setZ)
            return false;
        Dictionary<FixedPointType, Vector3> PointDirect = new Dictionary<FixedPointType, Vector3>();
        if (setX)
        {
            PointDirect.Add(FixedPointType.右上, new Vector3(0, y, z));
            PointDirect.Add(FixedPointType.右下, new Vector3(0, y, Nz));
            PointDirect.Add(FixedPointType.左上, new Vector3(0, Ny, z));
            PointDirect.Add(FixedPointType.左下, new Vector3(0, Ny, Nz));
        }
        else if (setY)
        {
            PointDirect.Add(FixedPointType.右上, new Vector3(x, 0, z));
            PointDirect.Add(FixedPointType.右下, new Vector3(x, 0, Nz));
            PointDirect.Add(FixedPointType.左上, new Vector3(Nx, 0, z));
            PointDirect.Add(FixedPointType.左下, new Vector3(Nx, 0, Nz));
        }
        else
        {
            PointDirect.Add(FixedPointType.右上, new Vector3(x, y, 0));
            PointDirect.Add(FixedPointType.右下, new Vector3(x, Ny, 0));
            PointDirect.Add(FixedPointType.左上, new Vector3(Nx, y, 0));
            PointDirect.Add(FixedPointType.左下, new Vector3(Nx, Ny, 0));
        }
        // Returns false for 无 or any undefined value. DistanceScale then stays null, and Update
        // applies the full amplitude everywhere.
        switch (Point)
        {
            case FixedPointType.无:
                return false;

            case FixedPointType.左上:
            case FixedPointType.左下:
            case FixedPointType.右上:
            case FixedPointType.右下:
                fixP = PointDirect[Point];
                break;

            default : return false;
        }
        // The diagonal from 右上 to 左下 is the normalising length for DistanceScale.
        MaxDistance = Vector3.Distance(PointDirect[FixedPointType.右上], PointDirect[FixedPointType.左下]);
        return true;
    }
}
namespace Assets.Scripts.General
{
	/// <summary>
	/// Generic base that gives each subclass T one static instance, either found in the scene or
	/// created on demand.
	/// </summary>
	public class MonoBehaviourSingleton<T> : MonoBehaviour where T : MonoBehaviourSingleton<T>
	{
		private static T _instance;

		public static T Instance
		{
			get
			{
				// Unity's overloaded == treats a destroyed object as null, so the next access
				// after destruction finds or creates a replacement.
				if (MonoBehaviourSingleton<T>._instance == null)
				{
					// An existing active T in the loaded scenes is preferred over creating one.
					MonoBehaviourSingleton<T>._instance = (T)((object)UnityEngine.Object.FindObjectOfType(typeof(T)));
					if (MonoBehaviourSingleton<T>._instance == null)
					{
						// When the scene has no T, a new GameObject named after the type is
						// created to host one.
						GameObject singletonObject = new GameObject();
						singletonObject.AddComponent(typeof(T));
						singletonObject.name = typeof(T).Name;
						MonoBehaviourSingleton<T>._instance = (T)((object)singletonObject.GetComponent(typeof(T)));
					}
				}
				return MonoBehaviourSingleton<T>._instance;
			}
		}
		protected virtual void Awake()
		{
			// The first T to wake claims the slot. Any later T keeps running, but Instance still
			// returns the first.
			if (MonoBehaviourSingleton<T>._instance == null)
			{
				MonoBehaviourSingleton<T>._instance = base.GetComponent<T>();
			}
		}
	}
}
namespace Assets.Scripts.General
{
	/// <summary>
	/// 对象池-设计用于对象复用
	/// </summary>
	public class ObjectPool<T>  where T : new()
	{
		/// <summary>
		/// 池中对象容量
		/// </summary>
		private int _capacity = 0;
		/// <summary>
		/// 池中对象的列队
		/// </summary>
		private Queue<T> _pools = null;

		/// <summary>
		/// initialCapacity caps how many returned items the pool keeps. initialCount items are
		/// built up front and may exceed that cap, in which case Recycle drops items until the
		/// count falls below it.
		/// </summary>
		public ObjectPool(int initialCapacity, int initialCount)
		{
			_capacity = initialCapacity;
			_pools = new Queue<T>(initialCapacity);
			for (int i = 0; i < initialCount; i++)
			{
				_pools.Enqueue(new T());
			}
		}

		/// <summary>
		/// 池中对象个数
		/// </summary>
		public int Count
		{
			get { return _pools.Count; }
		}

		/// <summary>
		/// 获取一个对象
		/// </summary>
		public T GetObject()
		{
			// An empty pool builds a new T instead of failing; that object can later be recycled
			// like any other.
			if (_pools.Count > 0)
			{
				return _pools.Dequeue();
			}
			else
			{
				return new T();
			}
		}

		/// <summary>
		/// 回收一个对象,如果超过容量则会直接舍弃
		/// </summary>
		public void Recycle(T item)
		{
			// Null items are ignored; for a non-nullable value type T, this check never matches.
			if (item == null) return;
			// When the pool is full, the item is dropped without any message.
			if (_pools.Count < _capacity)
			{
                // Contains scans the whole queue, so each Recycle costs time linear in the pool
                // size. An item already pooled is logged and not added a second time.
                if (_pools.Contains(item))
                {
                    UnityEngine.Debug.LogError("item is in!" + item);
                    return;
                }
				_pools.Enqueue(item);
			}
		}

		public void Clear()
		{
			// Empties the pool but keeps the capacity; GetObject builds new objects until items
			// are recycled.
			_pools.Clear();
		}
	}
}
