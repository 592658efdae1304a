/*
 * Gives each class type T one shared instance, created when the type is first used and created
 * again on read if the field is ever null.
 */
namespace Assets.Scripts.General
{
    public class SingletonObject<T> where T : class, new()
    {
        private static T _instance = new T();
        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new T();
                }
                return _instance;
            }
        }
    }
}
