    // シングルトンクラスです。
    public class Singleton<T> where T : class, new()
    {
        // インスタンスです。
        static T obj;

        // インスタンスを返します。
        static public T instance
        {
            get
            {
                // The first read creates the shared T with its parameterless constructor. Later
                // reads return that same object, with one per closed type T.
                if (obj == null)
                {
                    obj = new T();
                }
                return obj;
            }
        }

        // デフォルトコンストラクタです。
        private Singleton()
        {
        }
    }
