/*
 * Lazily creates one shared instance of T through Activator.CreateInstance. GetInstance, Instance
 * and CreateInstance all check the same static field, so whichever runs first creates the object.
 */
using System;

namespace FenteDex
{
    public class RSingleton<T> where T : class, new()
    {
        /// <summary>
        /// Each closed generic type gets its own field, so RSingleton&lt;A&gt; and
        /// RSingleton&lt;B&gt; hold separate instances.
        /// </summary>
        private static T _Instance;

        public static T GetInstance()
        {
            if (_Instance == null)
            {
                _Instance = Activator.CreateInstance<T>();
            }
            return _Instance;
        }

        public static T Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = Activator.CreateInstance<T>();
                }
                return _Instance;
            }
        }

        public static void CreateInstance()
        {
            if (_Instance == null)
            {
                _Instance = Activator.CreateInstance<T>();
            }
        }
    }
}
