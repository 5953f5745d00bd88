/*
 * Singleton base class that loads, saves and checks string records through PlayerPrefsSystem,
 * returning string.Empty for a missing key.
 */
namespace ClientCore
{
    public abstract class TRecord<T> : TSingleton<T>
        where T : class
    {
        protected TRecord()
        {
        }

        public string Load(string key)
        {
            return PlayerPrefsSystem.Singleton.GetString(key, string.Empty);
        }

        public void Save(string sKey, string sValue)
        {
            PlayerPrefsSystem.Singleton.SetString(sKey, sValue, true);
        }
        public bool HasKey(string sKey)
        {
            return PlayerPrefsSystem.Singleton.HasPref(sKey);
        }
    }
}
