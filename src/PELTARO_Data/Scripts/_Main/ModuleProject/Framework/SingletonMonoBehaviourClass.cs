using UnityEngine;

namespace PELTARO
{
    /// <summary>
    /// Scene singleton: the object already in the scene, or one made on first use and kept across scenes.
    /// </summary>
    public class SingletonMonoBehaviourClass<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T m_instance;

        public static T instance
        {
            get
            {
                if (m_instance == null)
                {
                    m_instance = FindObjectOfType<T>();
                    if (m_instance == null)
                    {
                        m_instance = new GameObject(typeof(T).Name).AddComponent<T>();
                        DontDestroyOnLoad(m_instance.gameObject);
                    }
                }
                return m_instance;
            }
        }
    }
}
