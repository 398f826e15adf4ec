using UnityEngine;

namespace MoonCommonLib
{
    /// <summary>
    /// 组件单例: 场景里的那个 (Awake 时登记), 没有则新建一个 GameObject 挂上
    /// </summary>
    public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
    {
        protected static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    GameObject kGo = new GameObject(typeof(T).Name);
                    instance = kGo.AddComponent<T>();
                }
                return instance;
            }
        }

        protected virtual void Awake()
        {
            instance = (T)this;
        }
    }
}
